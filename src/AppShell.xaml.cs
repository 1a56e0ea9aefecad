/*
 * Hosts the app's shell, registers two configuration routes and checks every navigation against
 * the navigation service, sending refused targets to "//Anmeldung" instead. The view model becomes
 * the binding context, and once the shell has a parent window it asks the navigation service for
 * the main route.
 */
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Pages.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.AppShell;

namespace GALTEBEX.CheckInApp;

public partial class AppShell : Shell
{
    INavigationService _navigationService;
    IAnmeldungService _anmeldungService;
    AppShellViewModel vm;

    /// <summary>
    /// Maps route names to page types; it is filled first and then registered with Shell routing in
    /// one pass.
    /// </summary>
    public Dictionary<string, Type> Routes { get; private set; } = new();

    public AppShell(INavigationService navigationService, IAnmeldungService anmeldungService, AppShellViewModel vm )
    {
        InitializeComponent();

        _navigationService = navigationService;
        _anmeldungService = anmeldungService;


        RegisterRoutes();
        BindingContext = vm;
        this.vm = vm;
    }


    void RegisterRoutes()
    {
        Routes.Add("Anmeldung/Konfiguration", typeof(Pages.Konfiguration.KonfigurationKennwortView));
        Routes.Add("Anmeldung/Konfiguration/Verwaltung", typeof(Pages.Konfiguration.KonfigurationView));


        foreach (var route in Routes)
        {
            Routing.RegisterRoute(route.Key, route.Value); 
        }

    }

    protected override void OnNavigating(ShellNavigatingEventArgs args)
    {
        base.OnNavigating(args);


        // Navigation raised before the constructor stores both services passes through unchecked.
        if (_navigationService != null && _anmeldungService != null)
        {

            string target = args.Target.Location.ToString();

            if (!_navigationService.CanNavigate(target))
            {

                // Navigation erstmal zur Anmeldeseite
                _navigationService.NavigateToAsync("//Anmeldung");
                // Cancelling stops the refused target, so only the redirect to the login page
                // runs.
                args.Cancel();
            }
        }
    }

    protected async override void OnParentSet()
    {
        base.OnParentSet();

        // A null parent means the shell was detached, so no navigation starts.
        if (Parent != null)
        {
            // The window joins the application only after its page is set, and Shell.Current
            // finds the shell through it: navigate once the window is created.
            await Task.Yield();
            await _navigationService.GeheZuMainRoute();

        }
    }

}
