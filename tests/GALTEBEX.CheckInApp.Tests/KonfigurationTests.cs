using CommunityToolkit.Maui.Alerts;
using GALTEBEX.CheckInApp.Pages.Konfiguration;
using GALTEBEX.CheckInApp.Services.Rest;
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;

namespace GALTEBEX.CheckInApp.Tests;

public class KonfigurationTests
{
    [Fact]
    public async Task Konfiguration_testet_und_speichert_die_Url_des_Portals()
    {
        await Geraet.AufMain(() => Geraet.Shell.GoToAsync("//Anmeldung"));
        var anmeldung = Geraet.Dienst<AnmeldungViewModel>();
        // Typing "Konfig" as the user name is what makes the configuration entry visible.
        await Geraet.AufMain(() => anmeldung.Benutzername = "Konfig");
        Assert.True(anmeldung.KonfigurationSichtbar);

        await Geraet.AufMain(() => anmeldung.ZuKonfigurationCommand.ExecuteAsync(null));
        await Geraet.WarteSeite("//Anmeldung/Konfiguration");
        var kennwort = (KonfigurationKennwortViewModel)Assert.IsType<KonfigurationKennwortView>(Geraet.Shell.CurrentPage).BindingContext;
        await Geraet.AufMain(async () =>
        {
            kennwort.Kennwort = "falsch";
            await kennwort.WeiterCommand.ExecuteAsync(null);
        });
        // A wrong password keeps the password page and only sets the error text.
        Assert.Equal("Ungültiges Kennwort.", kennwort.Fehler);
        await Geraet.AufMain(async () =>
        {
            // The expected password is taken from the app's constants, so the test does not
            // hard-code it.
            kennwort.Kennwort = Konstanten.KonfigurationPasswort;
            await kennwort.WeiterCommand.ExecuteAsync(null);
        });
        await Geraet.WarteSeite("//Anmeldung/Konfiguration/Verwaltung");

        var konfiguration = (KonfigurationViewModel)Assert.IsType<KonfigurationView>(Geraet.Shell.CurrentPage).BindingContext;
        await Geraet.AufMain(async () =>
        {
            konfiguration.URL = Geraet.PortalUrl;
            await konfiguration.PingCommand.ExecuteAsync(null);
        });
        // Toast.Shown[^1] is the most recent toast, here the ping's result for the portal URL.
        Assert.Equal("Ping erfolgreich.", Toast.Shown[^1]);

        // Saved elsewhere, the login's REST call goes there and fails; saved back, it reaches the portal.
        await Geraet.AufMain(async () =>
        {
            // Any address other than the portal's serves, as long as the login call cannot succeed
            // there.
            konfiguration.URL = "http://127.0.0.1:9/v1/";
            await konfiguration.SpeichernCommand.ExecuteAsync(null);
        });
        var rest = Geraet.Dienst<IRestService>();
        // ThrowsAnyAsync accepts any exception type, since only the failure itself matters here.
        await Assert.ThrowsAnyAsync<Exception>(() => Geraet.AufMain(() => rest.AnmeldenAsync("emuster", "Probe-2026")));
        await Geraet.AufMain(async () =>
        {
            konfiguration.URL = Geraet.PortalUrl;
            await konfiguration.SpeichernCommand.ExecuteAsync(null);
        });
        // The same rest instance from before now reaches the portal, so saving changes the URL
        // without recreating the service.
        Assert.True((await Geraet.AufMain(() => rest.AnmeldenAsync("emuster", "Probe-2026"))).GueltigeAnmeldung);

        await Geraet.AufMain(() => konfiguration.ZurueckCommand.ExecuteAsync(null));
        await Geraet.WarteSeite("//Anmeldung");
    }
}
