using GALTEBEX.CheckInApp.Pages.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;

namespace GALTEBEX.CheckInApp.Tests;

public class StartTests
{
    [Fact]
    public async Task Start_zeigt_die_Anmeldung_mit_der_Version()
    {
        await Geraet.AufMain(() => Geraet.Dienst<Services.Anmeldung.IAnmeldungService>().LogoutAsync(false));
        await Geraet.AufMain(() => Geraet.Shell.GoToAsync("//Anmeldung"));
        await Geraet.WarteSeite("//Anmeldung");

        var seite = Assert.IsType<AnmeldungPage>(Geraet.Shell.CurrentPage);
        Assert.Equal("Anmeldung", seite.Title);
        var vm = Assert.IsType<AnmeldungViewModel>(seite.BindingContext);
        Assert.Equal("1.0", vm.VersionsNummer);
    }

    [Fact]
    public void Bildschirmhoehe_ohne_Status_und_Navigationsleiste_in_XAML_Einheiten()
    {
        _ = Geraet.Shell;
        // 2340 px, of which GetMetrics leaves out the navigation bar (126): the status bar (63)
        // comes off as well, then the density 2.625 converts to XAML units.
        Assert.Equal((2340 - 126 - 63) / 2.625, Konstanten.holeScreenHeight(), 3);
        Assert.Equal(1080 / 2.625, Konstanten.holeScreenWidth(), 3);
    }
}
