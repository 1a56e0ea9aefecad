/*
 * Key-value configuration contract with typed accessors for the web service URL and the label
 * printer's Bluetooth MAC address.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;

namespace GALTEBEX.CheckInApp.Services.Konfigurationen;

public interface IKonfigurationenService
{
	Task<string> GetWebserviceUrlAsync();

	Task SetWebserviceUrlAsync(string wert);

	Task<string> GetEtikettenDruckerBluetoothMacAdresseAsync();

	Task SetEtikettenDruckerBluetoothMacAdresseAsync(string wert);

	Task<string> ErhalteKonfigurationWertAsync(string schluessel);

	/// <summary>
	/// Saving returns the stored Konfiguration entry for the given key.
	/// </summary>
	Task<Konfiguration> SpeichereKonfiguration(string schluessel, string wert);

}
