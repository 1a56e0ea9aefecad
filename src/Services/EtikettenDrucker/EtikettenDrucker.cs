using System.Text;
using GALTEBEX.CheckInApp.Services.Konfigurationen;
using CommunityToolkit.Maui.Alerts;
using Zebra.Sdk.Comm;

namespace GALTEBEX.CheckInApp.Services.EtikettenDrucker
{
    public class EtikettenDrucker : IEtikettenDrucker, IDisposable
    {
        private readonly IKonfigurationenService _konfigurationenService;

        private BluetoothConnection? _connection;

        public EtikettenDrucker(IKonfigurationenService konfigurationenService)
        {
            _konfigurationenService = konfigurationenService;
        }

        public bool Verbunden => _connection?.Connected ?? false;

        public async Task VerbindenAsync()
        {
            var etikettenDruckerBluetoothMacAdresse = await _konfigurationenService.GetEtikettenDruckerBluetoothMacAdresseAsync();
            if (string.IsNullOrEmpty(etikettenDruckerBluetoothMacAdresse))
            {
                return;
            }

#if ANDROID
            await Permissions.RequestAsync<Permissions.Bluetooth>();
#endif

            _connection?.Close();

            _connection = new BluetoothConnection(etikettenDruckerBluetoothMacAdresse);

            await Task.Run(async () =>
            {
                // Erst nach Aufbau der Verbindung senden
                try
                {
                    _connection.Open();
                }
                catch (ConnectionException)
                {
                    // Kein Drucker vorhanden / falsche MAC-Adresse / falsches Format / ect.
                }
                catch (Exception oex)
                {
                    await Toast.Make(oex.Message, CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        public async Task ProbennummerBarcodeEtikettDruckenAsync(int probennummer)
        {
            if (!Verbunden)
            {
                return;
            }

            const string font = "7";
            var labelZpl = string.Concat(
                "! 0 200 200 750 1\r\n",
                "ON-FEED IGNORE\r\n",
                "IMAGE XOR\r\n",
                "BOX 100 0 310 10 30\r\n", // Umrandung
                $"T {font} 0 100 5  {probennummer}\r\n", // T <Font> <X> <Y> <Text>
                "BT 7 0 2\r\n", // Setting the left bar to be 2 dots wide (this is the barcode border)
                $"BARCODE 128 1 2 125 100 -40 N{probennummer}\r\n", // 128 Barcode <Rotation> <width> <Ratio (one wide bar is this wide compared to a bar)> <height> <x> <y> {Text}
                "PRINT\r\n"
            );

            try
            {
                // Erst nach Aufbau der Verbindung senden
                _connection?.Write(Encoding.UTF8.GetBytes(labelZpl));
            }
            catch (ConnectionException)
            {
                // Kein Drucker vorhanden / falsche MAC-Adresse / falsches Format / ect.
                _connection?.Close();
            }
            catch (Exception oex)
            {
                await Toast.Make(oex.Message, CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
            }
        }

        public void Dispose()
        {
            _connection?.Close();
        }
    }
}
