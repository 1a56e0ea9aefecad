/*
 * Handles login and logout against the company server, with an offline fallback. LoginAsync first
 * reads the stored OfflineAnmeldung. When the device is offline and that record exists, it accepts
 * only the same user with a matching password hash and a stored token; otherwise it calls the
 * server. A successful server login stores the token in secure storage and in IAuthTokenService,
 * and saves the username with a salted password hash. LogoutAsync deletes the image folder and
 * clears the token and both in-memory flags, and with true also wipes all local tables; LoginAsync
 * does that when a different user signs in.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Services.AuthToken;
using GALTEBEX.CheckInApp.Services.Hashing;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.Services.SichereLokaleDaten;
using GALTEBEX.CheckInApp.Models.Anmeldung;

namespace GALTEBEX.CheckInApp.Services.Anmeldung
{
    public class AnmeldungService : IAnmeldungService
    {
        private readonly IRestService _restService;
        private readonly ISichereLokaleDatenService _sichereLokaleDatenService;
        private readonly IAuthTokenService _authTokenService;
        private readonly EigenschaftBezeichnungenDatabase _eigenschaftsBezeichnungenDatabase;
        private readonly OfflineAnmeldungDatabase _offlineAnmeldungDatabase;
        private readonly IHashingService _hashingService;
        private readonly ProbenDatabase _probenDatabase;
        private readonly TextvorlagenDatabase _textvorlagenDatabase;
        private readonly BilderDatabase _bilderDatabase;
        private readonly VorlagenDatabase _vorlagenDatabase;
        private readonly INetzwerkVerbindungService _netzwerkVerbindungService;

        /// <summary>
        /// Login state held only in this instance: false after construction and after LogoutAsync,
        /// true after either successful LoginAsync path.
        /// </summary>
        private bool _nutzerIstEingeloggt;
        /// <summary>
        /// Set by callers through ProbenInitialisiert(bool) and reset to false on every logout.
        /// </summary>
        private bool _probenInitialisiert;

        public AnmeldungService(
            INetzwerkVerbindungService netzwerkVerbindungService,
            IRestService restService,
            IAuthTokenService authTokenService,
            ISichereLokaleDatenService sichereLokaleDatenService,
            EigenschaftBezeichnungenDatabase eigenschaftsBezeichnungenDatabase,
            OfflineAnmeldungDatabase offlineAnmeldungDatabase,
            ProbenDatabase probenDatabase,
            IHashingService hashingService,
            TextvorlagenDatabase textvorlagenDatabase,
            BilderDatabase bilderDatabase,
            VorlagenDatabase vorlagenDatabase
        )
        {
            _restService = restService;
            _sichereLokaleDatenService = sichereLokaleDatenService;
            _hashingService = hashingService;
            _authTokenService = authTokenService;
            _eigenschaftsBezeichnungenDatabase = eigenschaftsBezeichnungenDatabase;
            _offlineAnmeldungDatabase = offlineAnmeldungDatabase;
            _probenDatabase = probenDatabase;
            _textvorlagenDatabase = textvorlagenDatabase;
            _vorlagenDatabase = vorlagenDatabase;
            _netzwerkVerbindungService = netzwerkVerbindungService;
            _bilderDatabase = bilderDatabase;

            _nutzerIstEingeloggt = false;
        }

        /// <summary>
        /// Returns null when no offline login has been stored.
        /// </summary>
        public async Task<string?> ErhalteOfflineNutzernameAsync()
        {
            var offlineAnmeldung = await _offlineAnmeldungDatabase.HoleOfflineAnmeldungAsync();

            return offlineAnmeldung?.Benutzername;
        }

        /// <summary>
        /// False when nothing is stored, so a first login never counts as another user; the
        /// comparison is case-sensitive ordinal string equality.
        /// </summary>
        public async Task<bool> IstLoginversuchMitAnderemUserAsync(string username)
        {
            var offlineAnmeldung = await _offlineAnmeldungDatabase.HoleOfflineAnmeldungAsync();
            return offlineAnmeldung != null && offlineAnmeldung.Benutzername != username;
        }

        /// <summary>
        /// The server is contacted when online, and also when offline but no login is stored yet,
        /// because the offline branch is only entered when a stored record exists.
        /// </summary>
        public async Task<(LoginErgebnis, string)> LoginAsync(string username, string password)
        {
            var istGleicherBenutzer = false;

            // Ist schon ein Nutzer eingeloggt?
            var offlineAnmeldung = await _offlineAnmeldungDatabase.HoleOfflineAnmeldungAsync();
            if (offlineAnmeldung != null)
            {
                istGleicherBenutzer = offlineAnmeldung.Benutzername == username;

                // Wenn keine Internetverbindung vorhanden ist, dann soll der Nutzer trotzdessen arbeiten können
                if (!_netzwerkVerbindungService.IstOnline)
                {
                    // VerifiziereHash takes the stored hash first and the entered password second.
                    if (istGleicherBenutzer && _hashingService.VerifiziereHash(offlineAnmeldung.Passwort, password))
                    {
                        // Wiederholter Login
                        var gespeicherterToken = await _sichereLokaleDatenService.GetAuthTokenAsync();
                        // Without a stored token the offline login is rejected even when the
                        // password matches.
                        if(gespeicherterToken != null)
                        {
                            _authTokenService.SetzeAuthToken(gespeicherterToken);
                            _nutzerIstEingeloggt = true;

                            return (LoginErgebnis.ErfolgreichWiederEingeloggt, null);
                        }
                    }

                    // The same message covers a wrong user, a wrong password and a missing token,
                    // without telling which.
                    return (LoginErgebnis.UngueltigerLogin, "Benutzername oder das Kennwort ist falsch.");
                }
            }

            // Anmelden am Firmennetzwerk
            var result = await _restService.AnmeldenAsync(username, password);
            var anmeldungsToken = result.AuthToken;

            // A null token means the server refused; its Begruendung is shown when non-empty,
            // otherwise the generic message.
            if (anmeldungsToken is null)
            {
                var fehlerMeldung = string.IsNullOrEmpty(result.Begruendung)
                    ? "Benutzername oder das Kennwort ist falsch."
                    : result.Begruendung;

                return (LoginErgebnis.UngueltigerLogin, fehlerMeldung);
            }

            // Wenn es beim letzten mal einen offline Login gab, dann gehen die Offline-Tabellen 
            // auf einen neuen nutzer hoch.
            if (offlineAnmeldung != null && !istGleicherBenutzer)
            {
                // Daten und Tabellen 
                await LogoutAsync(true);
            }

            // LogoutAsync(true) above has already cleared the token and the previous user's
            // tables, so the new token and record must be written after it.
            var neueOfflineAnmeldung = new OfflineAnmeldung();
            neueOfflineAnmeldung.Benutzername = username;
            // Only the salted hash is kept, and the offline branch compares against it.
            neueOfflineAnmeldung.Passwort = _hashingService.ErhaltePasswortHash(password);

            // Persisted so that a later offline login can restore it through GetAuthTokenAsync.
            await _sichereLokaleDatenService.SetAuthTokenAsync(anmeldungsToken);
            _authTokenService.SetzeAuthToken(anmeldungsToken);
            await _offlineAnmeldungDatabase.SpeichereOfflineAnmeldungAsync(neueOfflineAnmeldung);

            _nutzerIstEingeloggt = true;

            // A first login with no stored record counts as new, because istGleicherBenutzer stays
            // false.
            return istGleicherBenutzer 
                ? (LoginErgebnis.ErfolgreichWiederEingeloggt, null) 
                : (LoginErgebnis.ErfolgreichNeuEingeloggt, null);
        }

        /// <summary>
        /// The image folder and the token are cleared on every logout; the database tables are
        /// cleared only when alleDatenLoeschen is true.
        /// </summary>
        public async Task LogoutAsync(bool alleDatenLoeschen)
        {
            // Es können derzeit alle Bilder geloescht werden.
            try
            {
                // Files are deleted first because Directory.Delete without the recursive flag
                // fails on a non-empty folder; any error here is swallowed, so the token and state
                // resets below still run.
                var appDir = Path.Combine(FileSystem.Current.AppDataDirectory, Konstanten.BilderOrdnerName);
                if (Directory.Exists(appDir))
                {
                    // Alle Dateien im Ordner löschen
                    foreach (var datei in Directory.EnumerateFiles(appDir))
                        File.Delete(datei);

                    // Ordner entfernen.
                    Directory.Delete(appDir);
                }
            }
            catch
            {
            }

            _sichereLokaleDatenService.LoescheAuthToken();
            // The in-memory token becomes an empty string, matching AuthTokenService's initial
            // value, not null.
            _authTokenService.SetzeAuthToken("");
            ProbenInitialisiert(false);
            _nutzerIstEingeloggt = false;

            if (alleDatenLoeschen)
            {
                await _eigenschaftsBezeichnungenDatabase.LoescheAlleEigenschaftBezeichnungenAsync();
                await _offlineAnmeldungDatabase.LoescheOfflineAnmeldungAsync();
                await _probenDatabase.LoescheAlleProbenUndProbennummernAsync();
                await _textvorlagenDatabase.LoescheAlleTextvorlagen();
                await _vorlagenDatabase.LoescheAlleVorlagen();
                // Image rows are removed here, while their files were already deleted above
                // regardless of the flag.
                await _bilderDatabase.LoescheAlleBilder();
            }
        }

        public bool NutzerIstEingeloggt() =>
            _nutzerIstEingeloggt;

        public bool ProbenInitialisiert() =>
            _probenInitialisiert;

        public void ProbenInitialisiert(bool initialisiert) =>
            _probenInitialisiert = initialisiert;
    }
}
