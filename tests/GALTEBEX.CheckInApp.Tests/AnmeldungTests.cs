using GALTEBEX.CheckInApp.Services.Proben;
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.AppShell;

namespace GALTEBEX.CheckInApp.Tests;

public class AnmeldungTests
{
    [Fact]
    public async Task Neuer_Nutzer_meldet_sich_online_an_und_erhaelt_Stammdaten()
    {
        await Geraet.Anmelden("emuster", "Probe-2026");

        var shell = Geraet.Dienst<AppShellViewModel>();
        Assert.Equal(5, shell.VerbleibendeProbennummern);
        Assert.NotNull(shell.LetzteSynchronisierung);
        Assert.True(await Geraet.Dienst<IProbenService>().HatVorlagenAsync());
        Assert.Contains("Erfolgreich eingeloggt", CommunityToolkit.Maui.Alerts.Toast.Shown);
    }
}
