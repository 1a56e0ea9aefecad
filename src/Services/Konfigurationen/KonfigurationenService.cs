/*
 * Reads and writes string settings by key through KonfigurationenDatabase, with typed getters and
 * setters for the web service URL and the label printer Bluetooth MAC address. A read turns a
 * missing row or an empty value into null, and a write turns null into an empty string. As a
 * result, an empty stored value always reads back as null.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using System.Threading.Tasks;

namespace GALTEBEX.CheckInApp.Services.Konfigurationen
{
    public partial class KonfigurationenService : IKonfigurationenService
    {
        private const string WebserviceUrlKey = "webserviceUrl";
        private const string EtikettenDruckerBluetoothMacAdresseKey = "EtikettenDruckerBluetoothMacAdresse";

        private readonly KonfigurationenDatabase _konfigurationenDatabase;

        public KonfigurationenService(KonfigurationenDatabase konfigurationenDatabase)
        {
            _konfigurationenDatabase = konfigurationenDatabase;
        }

        public async Task<string?> GetWebserviceUrlAsync() => await ErhalteKonfigurationWertAsync(WebserviceUrlKey);

        public async Task SetWebserviceUrlAsync(string wert) => await SpeichereKonfiguration(WebserviceUrlKey, wert);

        public async Task<string?> GetEtikettenDruckerBluetoothMacAdresseAsync() => await ErhalteKonfigurationWertAsync(EtikettenDruckerBluetoothMacAdresseKey);

        public async Task SetEtikettenDruckerBluetoothMacAdresseAsync(string wert) => await SpeichereKonfiguration(EtikettenDruckerBluetoothMacAdresseKey, wert);

        /// <summary>
        /// Callers use null to mean "not set" and apply their own default; RestService, for
        /// example, falls back to Konstanten.RestUrl.
        /// </summary>
        public async Task<string?> ErhalteKonfigurationWertAsync(string schluessel)
        {
            var konfiguration = await _konfigurationenDatabase.ErhalteKonfigurationAsync(schluessel);

            // konfiguration is null when no row exists for the key, and the ?. operator then
            // yields null instead of throwing.
            var wert = konfiguration?.wert;
            if (string.IsNullOrEmpty(wert))
                return null;

            return wert;
        }

        public async Task<Konfiguration> SpeichereKonfiguration(string schluessel, string wert)
        {
            if (wert is null)
            {
                wert = string.Empty;
            }

            return await _konfigurationenDatabase.SetzeKonfigurationAsync(schluessel, wert, false);
        }
    }
}
