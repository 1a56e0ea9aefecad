/*
 * Exercises the shell's menu view model, read from the shell's BindingContext. It covers manual
 * synchronisation with and without a network, the network indicator, and the commands that open
 * the legal and help pages in the browser. Network state is switched with StandInDevice.SetOnline.
 * Outcomes are read from Toast.Shown, the databases and StandInDevice.OpenedAddresses.
 */
using CommunityToolkit.Maui.Alerts;
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Services.Synchronisierung;
using GALTEBEX.CheckInApp.ViewModels.AppShell;

namespace GALTEBEX.CheckInApp.Tests;

public class ShellTests
{
    static AppShellViewModel Menue => (AppShellViewModel)Geraet.Shell.BindingContext;

    [Fact]
    public async Task Synchronisation_aus_dem_Menue_offline_nur_Hinweis_online_Stammdaten()
    {
        await Geraet.Anmelden();
        var vorlagen = Geraet.Dienst<VorlagenDatabase>();
        await vorlagen.LoescheAlleVorlagen();
        var vorher = Menue.LetzteSynchronisierung;

        // Switched back online right after the command so later steps are not left offline. The
        // toast and the still empty template table show that nothing was fetched.
        StandInDevice.SetOnline(false);
        await Geraet.AufMain(() => Menue.SynchronisierenCommand.ExecuteAsync(null));
        StandInDevice.SetOnline(true);
        Assert.Equal("Es gibt keine Netzwerkverbindung", Toast.Shown[^1]);
        Assert.False(await vorlagen.HatVorlagenAsync());

        await Geraet.AufMain(() => Menue.SynchronisierenCommand.ExecuteAsync(null));
        Assert.Equal("Synchronisation war erfolgreich", Toast.Shown[^1]);
        Assert.True(await vorlagen.HatVorlagenAsync());
        Assert.NotEmpty(await Geraet.Dienst<TextvorlagenDatabase>().HoleTextvorlagenAsync("Bezeichnung"));
        Assert.Equal("Verpackung", (await Geraet.Dienst<EigenschaftBezeichnungenDatabase>().HoleEigenschaftBezeichnungenAsync())["Eigenschaften1"]);
        Assert.True(Menue.LetzteSynchronisierung > vorher);
        Assert.Equal(await Geraet.Dienst<ProbenDatabase>().ErhalteVerbleibendeProbenNummernAsync(), Menue.VerbleibendeProbennummern);

        // The first synchronisation of a freshly started service updates the flyout too.
        await Geraet.AufMain(async () =>
        {
            // The flyout count is zeroed first, so a match below comes from this new service
            // instance's synchronisation.
            Menue.VerbleibendeProbennummern = 0;
            await ActivatorUtilities.CreateInstance<SynchronisierungService>(MauiApplication.Current.Services).SynchronisierenAsync();
        });
        Assert.Equal(await Geraet.Dienst<ProbenDatabase>().ErhalteVerbleibendeProbenNummernAsync(), Menue.VerbleibendeProbennummern);
    }

    [Fact]
    public async Task Menue_zeigt_den_Netzwerkstatus()
    {
        StandInDevice.SetOnline(false);
        // Warte polls because IstOnline follows the change rather than being set by the call
        // itself.
        await Geraet.Warte(() => !Menue.IstOnline, "offline");
        StandInDevice.SetOnline(true);
        await Geraet.Warte(() => Menue.IstOnline, "online");
    }

    [Fact]
    public async Task Impressum_Datenschutz_und_FAQ_oeffnen_den_Browser()
    {
        await Geraet.AufMain(() => Menue.ZurImpressumSeiteCommand.ExecuteAsync(null));
        await Geraet.AufMain(() => Menue.ZurDatenschutzSeiteCommand.ExecuteAsync(null));
        await Geraet.AufMain(() => Menue.ZurFaqSeiteCommand.ExecuteAsync(null));

        // The last three opened addresses, in the order the commands ran.
        Assert.Equal([Konstanten.ImpressumUrl, Konstanten.DatenschutzUrl, Konstanten.FaqUrl], StandInDevice.OpenedAddresses.TakeLast(3));
    }
}
