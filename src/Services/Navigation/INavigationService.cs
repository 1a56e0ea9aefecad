/*
 * Route-based navigation contract; route parameters are optional and default to null.
 */
namespace GALTEBEX.CheckInApp.Services.Navigation;

public interface INavigationService
{
	Task GeheZuMainRoute();

	Task NavigateToAsync(string route, IDictionary<string, object> routeParameters = null);

	Task PopAsync();

	Task GoBackAsync();

	bool CanNavigate(string relativeOrAbsoluteRoute);

}
