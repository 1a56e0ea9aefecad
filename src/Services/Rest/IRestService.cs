/*
 * Web service contract for ping, login, synchronisation, saving and releasing samples, image
 * upload and OCR.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.Anmeldung;
using GALTEBEX.CheckInApp.Models.Rest;

namespace GALTEBEX.CheckInApp.Services.Rest;

public interface IRestService
{
	Task PingAsync(string url);

	Task<AnmeldungErgebnis> AnmeldenAsync(string username, string passwort);

	/// <summary>
	/// Takes the number of captured samples as an int.
	/// </summary>
	Task<SynchronisierungErgebnis> SynchronisierenAsync(int erfassteproben);

	Task<Probe> ProbeSpeichernAsync(Probe probe);

	Task<Probe> ProbeFreigebenAsync(Probe probe);

	/// <summary>
	/// Upload takes the sample number, a file name and a path, and reports a bool.
	/// </summary>
	Task<bool> BildSpeichernAsync(int probenNr, string dateiname, string pfad);

	Task<string> ErhalteOCRAsync(string pfad);
}
