/*
 * Declares the login contract: a three-value login result enum, plus members for login, logout,
 * the offline user name and a flag for sample initialisation.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;

namespace GALTEBEX.CheckInApp.Services.Anmeldung;


public enum LoginErgebnis
{

	ErfolgreichWiederEingeloggt = 0,
	ErfolgreichNeuEingeloggt = 1,
	UngueltigerLogin = 2,
}

public interface IAnmeldungService
{

	bool ProbenInitialisiert();
	Task<bool> IstLoginversuchMitAnderemUserAsync(string username);
	/// <summary>
	/// Overload that sets the flag read by the parameterless ProbenInitialisiert.
	/// </summary>
	void ProbenInitialisiert(bool initialisiert);
	Task<string> ErhalteOfflineNutzernameAsync();
	bool NutzerIstEingeloggt();
	/// <summary>
	/// Returns a LoginErgebnis paired with a string.
	/// </summary>
	Task<(LoginErgebnis, string)> LoginAsync(string username, string password);
	Task LogoutAsync(bool alleDatenLoeschen);
}
