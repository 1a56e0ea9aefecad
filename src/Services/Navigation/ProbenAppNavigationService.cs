/*
 * Wraps Shell navigation and makes it depend on the login state from IAnmeldungService. The main
 * route sends logged-in users to //Main/Probenerfassung and everyone else to //Anmeldung.
 */
using GALTEBEX.CheckInApp.Services.Anmeldung;
using System;
using System.Collections.Generic;

namespace GALTEBEX.CheckInApp.Services.Navigation
{
    public class ProbenAppNavigationService : INavigationService
    {
        IAnmeldungService _anmeldungService;
        public ProbenAppNavigationService(IAnmeldungService service)
        {
            _anmeldungService = service;
        }
        public Task GoBackAsync()
        {
            return NavigateToAsync("..");
        }

        public Task GeheZuMainRoute()
        {
            if (_anmeldungService.NutzerIstEingeloggt())
                return NavigateToAsync("//Main/Probenerfassung");
            else
                return NavigateToAsync("//Anmeldung");
        }

        /// <summary>
        /// Uses the GoToAsync overload without parameters when none are given. The route ".." goes
        /// back one level, which GoBackAsync and PopAsync both rely on.
        /// </summary>
        public Task NavigateToAsync(string route, IDictionary<string, object>? routeParameters = null)
        {
            if (routeParameters is null)
            {
                return Shell.Current.GoToAsync(route);
            }
            else
            {
                return Shell.Current.GoToAsync(route, routeParameters);
            }
        }

        /// <summary>
        /// Any route containing "Anmeldung" is allowed even without login, so a logged-out user can
        /// still reach the login page; every other route requires login.
        /// </summary>
        public bool CanNavigate(string relativeOrAbsoluteRoute)
        {
            if(relativeOrAbsoluteRoute.Contains("Anmeldung"))
                return true;
            return _anmeldungService.NutzerIstEingeloggt();
        }

        public Task PopAsync()
        {
            return NavigateToAsync("..");
        }
    }

}
