/*
 * Drives login and logout through the app that Geraet boots, from online login and master data to
 * wrong passwords, offline login for the stored user only, and a change of user. Each test sets
 * view-model properties and runs commands on the app's main thread through Geraet.AufMain. It then
 * waits for the shell route with Geraet.WarteSeite before it checks services, stored data, toasts
 * and alerts. All tests share one app instance and run one at a time. Tests that need an empty
 * device therefore pass frisch: true to Geraet.Anmelden, and the offline test turns the network
 * back on in finally.
 */
using CommunityToolkit.Maui.Alerts;
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Pages.Dialog;
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Services.Proben;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.AppShell;

namespace GALTEBEX.CheckInApp.Tests;

public class AnmeldungTests
{
    /// <summary>
    /// Resolved through Geraet.Dienst on every use, so each access goes to the app's service
    /// provider rather than to a reference kept by the test.
    /// </summary>
    static AnmeldungViewModel Anmeldung => Geraet.Dienst<AnmeldungViewModel>();

    /// <summary>Back on the login page, which fills in the stored user as a visit does.</summary>
    static async Task ZurAnmeldung()
    {
        await Geraet.AufMain(() => Geraet.Shell.GoToAsync("//Anmeldung"));
        // Waiting until the page has finished its NavigatedTo means whatever it fills in is
        // already done before Login overwrites the fields.
        await Geraet.WarteSeite("//Anmeldung");
    }

    /// <summary>
    /// The returned task ends only when the command ends, so a login that raises a dialog or alert
    /// must be started without await, answered, and then awaited, as the offline and change-of-user
    /// tests do.
    /// </summary>
    static Task Login(string benutzer, string kennwort) => Geraet.AufMain(async () =>
    {
        Anmeldung.Benutzername = benutzer;
        Anmeldung.Kennwort = kennwort;
        await Anmeldung.LoginCommand.ExecuteAsync(null);
    });

    [Fact]
    public async Task Neuer_Nutzer_meldet_sich_online_an_und_erhaelt_Stammdaten()
    {
        // frisch wipes the device through LogoutAsync(true) first, so this counts as a first login
        // and master data are fetched.
        await Geraet.Anmelden("emuster", "Probe-2026", frisch: true);

        var shell = Geraet.Dienst<AppShellViewModel>();
        Assert.Equal(5, shell.VerbleibendeProbennummern);
        Assert.NotNull(shell.LetzteSynchronisierung);
        Assert.True(await Geraet.Dienst<IProbenService>().HatVorlagenAsync());
        Assert.Equal("emuster", await Geraet.Dienst<IAnmeldungService>().ErhalteOfflineNutzernameAsync());
        Assert.Contains("Erfolgreich eingeloggt", Toast.Shown);
        // The offline login keeps a salted hash, not the password's plain SHA-256.
        var gespeichert = (await Geraet.Dienst<OfflineAnmeldungDatabase>().HoleOfflineAnmeldungAsync()).Passwort;
        // Convert.ToHexString gives upper-case hex and the stored value's case is not fixed, so
        // the comparison ignores case and only rules out the plain hash in either form.
        Assert.NotEqual(Sha256("Probe-2026"), gespeichert, StringComparer.OrdinalIgnoreCase);

        // A REST service asked right after it is created waits for its setup.
        var antwort = await Geraet.AufMain(() => ActivatorUtilities.CreateInstance<RestService>(MauiApplication.Current.Services).AnmeldenAsync("emuster", "Probe-2026"));
        Assert.NotNull(antwort.AuthToken);
    }

    /// <summary>
    /// Upper-case hex of the SHA-256 of the UTF-8 bytes: the unsalted form that the first test
    /// rules out and the offline test plants as an older stored login.
    /// </summary>
    static string Sha256(string text) => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(text)));

    [Fact]
    public async Task Falsches_Kennwort_zeigt_den_Grund_des_Portals_und_leere_Felder_sperren_den_Login()
    {
        await Geraet.Anmelden();
        await ZurAnmeldung();

        await Login("emuster", "falsch");
        // The online text differs from the offline one checked later ("…das Kennwort ist
        // falsch."), which is how the test tells the two login paths apart.
        Assert.Equal("Benutzername oder Kennwort sind ungültig.", Anmeldung.Fehler);

        await Geraet.AufMain(() => Anmeldung.Kennwort = "");
        // Only CanExecute is checked; the command is not run with the empty password.
        Assert.False(Anmeldung.LoginCommand.CanExecute(null));
    }

    [Fact]
    public async Task Offline_meldet_sich_nur_der_gespeicherte_Nutzer_mit_seinem_Kennwort_an()
    {
        await Geraet.Anmelden();
        await ZurAnmeldung();
        StandInDevice.SetOnline(false);
        try
        {
            await Login("emuster", "falsch");
            Assert.Equal("Benutzername oder das Kennwort ist falsch.", Anmeldung.Fehler);

            await Geraet.AufMain(() => Anmeldung.Benutzername = "mbeispiel");
            // Offline, a user other than the stored one disables the button. Login still runs the
            // command directly, and the app answers with an alert instead of logging in.
            Assert.False(Anmeldung.LoginCommand.CanExecute(null));
            var anderer = Login("mbeispiel", "Labor-2026");
            // Warte polls every 20 ms, up to 500 times (about ten seconds), until an alert has
            // been raised.
            var alert = await Geraet.Warte(() => StandInDevice.Alerts.LastOrDefault(), "Alert");
            Assert.Equal("Ohne Netzwerkverbindung kann kein neuer User eingeloggt werden.", alert.Message);
            // The login task is still waiting on this alert, which is why it is awaited only after
            // the answer.
            StandInDevice.AnswerAlert(true);
            await anderer;

            await Login("emuster", "Probe-2026");
            await Geraet.WarteSeite("//Main/Probenerfassung");
            Assert.Contains("Erfolgreich verifiziert", Toast.Shown);

            // A hash stored unsalted by an earlier version still lets the user in.
            await Geraet.Dienst<OfflineAnmeldungDatabase>().SpeichereOfflineAnmeldungAsync(new OfflineAnmeldung { Benutzername = "emuster", Passwort = Sha256("Probe-2026") });
            await ZurAnmeldung();
            await Login("emuster", "Probe-2026");
            await Geraet.WarteSeite("//Main/Probenerfassung");
        }
        finally
        {
            StandInDevice.SetOnline(true);
        }
    }

    [Fact]
    public async Task Anderer_Nutzer_online_loescht_nach_OK_die_Daten_des_alten()
    {
        // A wiped device, so the sample saved next belongs to emuster alone and its removal can be
        // checked later.
        await Geraet.Anmelden(frisch: true);
        var probe = await Geraet.AufMain(() => Geraet.Dienst<IProbenService>().SpeichereProbeAsync(new Probe()));
        await ZurAnmeldung();

        var abgebrochen = Login("mbeispiel", "Labor-2026");
        // Cancel keeps the previous user, checked through the stored offline user name.
        await Geraet.Tippe(await Geraet.WartePopup<DialogPopup>(), "Abbrechen");
        await abgebrochen;
        Assert.Equal("emuster", await Geraet.Dienst<IAnmeldungService>().ErhalteOfflineNutzernameAsync());

        var bestaetigt = Login("mbeispiel", "Labor-2026");
        // OK accepts the change of user, after which the old user's sample is gone from the
        // database.
        await Geraet.Tippe(await Geraet.WartePopup<DialogPopup>(), "OK");
        await bestaetigt;
        await Geraet.WarteSeite("//Main/Probenerfassung");
        Assert.Equal("mbeispiel", await Geraet.Dienst<IAnmeldungService>().ErhalteOfflineNutzernameAsync());
        Assert.DoesNotContain(await Geraet.Dienst<ProbenDatabase>().HoleProbenAsync(), p => p.ProbenNr == probe.ProbenNr);
    }

    [Fact]
    public async Task Abmelden_aus_dem_Menue_entfernt_das_Token_und_behaelt_die_Offline_Anmeldung()
    {
        await Geraet.Anmelden();

        await Geraet.AufMain(() => Geraet.Dienst<AppShellViewModel>().AbmeldenCommand.ExecuteAsync(null));

        await Geraet.WarteSeite("//Anmeldung");
        // The token is stored in SecureStorage under "auth_token"; after logout that key is gone,
        // while the offline login stays for the next offline visit.
        Assert.Null(await SecureStorage.Default.GetAsync("auth_token"));
        Assert.Equal("emuster", await Geraet.Dienst<IAnmeldungService>().ErhalteOfflineNutzernameAsync());
    }
}
