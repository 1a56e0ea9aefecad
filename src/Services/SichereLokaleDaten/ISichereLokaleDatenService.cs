/*
 * Secure local storage contract for the auth token and an app GUID.
 */
namespace GALTEBEX.CheckInApp.Services.SichereLokaleDaten;

public interface ISichereLokaleDatenService
{
	Task<string> GetAuthTokenAsync();
	Task SetAuthTokenAsync(string authToken);
	bool LoescheAuthToken();

	public Task<string> GetAppGuidAsync();
}
