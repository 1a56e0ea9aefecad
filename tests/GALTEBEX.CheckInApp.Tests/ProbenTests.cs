/*
 * Drives the sample list's view model, its popups and the data services: it creates a sample from
 * a template, sends or releases samples to the portal, and removes sent ones. A command that opens
 * a popup is started without awaiting. The popup is then found and answered with Geraet.Tippe, and
 * only after that is the command's task awaited. Results are checked against the view model's
 * lists, the databases and the files found under Geraet.Empfang. The second test logs out and back
 * in, so that a sample is already stored before the app loads its list.
 */
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Pages.Dialog;
using GALTEBEX.CheckInApp.Pages.Proben;
using GALTEBEX.CheckInApp.Services.Bilder;
using GALTEBEX.CheckInApp.Services.Proben;
using GALTEBEX.CheckInApp.ViewModels.Proben;
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;
using SQLite;

namespace GALTEBEX.CheckInApp.Tests;

public class ProbenTests
{
    /// <summary>
    /// Looked up through Geraet.Dienst on every use instead of being kept in a field, so no
    /// instance is carried between tests.
    /// </summary>
    static ProbenViewModel Proben => Geraet.Dienst<ProbenViewModel>();

    /// <summary>Types into the popup's search field and waits for the list to show these template numbers.</summary>
    static async Task<NeueProbeViewModel> SucheVorlage(NeueProbePopup popup, string text, params int[] treffer)
    {
        var vm = (NeueProbeViewModel)popup.BindingContext;
        var suche = popup.GetVisualTreeDescendants().OfType<SearchBar>().Single();
        await Geraet.AufMain(() => suche.Text = text);
        // SequenceEqual demands exactly these template numbers in this order, and Warte keeps
        // checking until the filtered list reaches that state after the text change.
        await Geraet.Warte(() => vm.Vorlagen.Select(v => v.VorlagenNr).SequenceEqual(treffer), $"Vorlagen zu {text}");
        return vm;
    }

    [Fact]
    public async Task Neue_Probe_aus_Vorlage_ohne_Vorlagen_und_ohne_freie_Nummer()
    {
        await Geraet.Anmelden(frisch: true);
        // The button is only pressed once the service reports the sample list as set up.
        await Geraet.Warte(() => Geraet.Dienst<Services.Anmeldung.IAnmeldungService>().ProbenInitialisiert(), "Probenliste");

        // Not awaited yet: the command's task is awaited only after the popup has been answered
        // with OK.
        var neu = Geraet.AufMain(() => Proben.ProbenButtonGeklicktCommand.ExecuteAsync(null));
        var popup = await Geraet.WartePopup<NeueProbePopup>();
        await Geraet.Warte(() => ((NeueProbeViewModel)popup.BindingContext).Vorlagen.Count == 3, "alle Vorlagen");
        await SucheVorlage(popup, "planprobe", 100, 205);
        // Searching "10" matches templates 100 and 1009, and the first entry, template 100, is
        // selected next.
        var vm = await SucheVorlage(popup, "10", 100, 1009);
        var liste = popup.GetVisualTreeDescendants().OfType<CollectionView>().Single();
        await Geraet.AufMain(() => liste.SelectedItem = vm.Vorlagen[0]);
        await Geraet.Tippe(popup, "OK");
        await neu;

        await Geraet.Warte(() => Geraet.Shell.CurrentState.Location.OriginalString.EndsWith("/ProbenDetailView"), "Detailseite");
        // After a fresh login exactly one unsent sample exists, and it carries the fields of
        // template 100.
        var probe = Assert.Single(Proben.UngesendeteProben);
        Assert.Equal("Milch Planprobe", probe.ErhalteProbe().Bezeichnung);
        Assert.Equal("Molkerei Südhang", probe.ErhalteProbe().Lieferant);
        Assert.Equal(100, probe.ErhalteProbe().VorlagenNr);
        // This sample used one number, leaving 4. The blank sample and the three saves below use
        // them all.
        Assert.Equal(4, await Geraet.Dienst<IProbenService>().GetAnzahlVerbleibendeProbennummernAsync());

        // Without templates the sample starts blank, with no popup.
        await Geraet.Dienst<VorlagenDatabase>().LoescheAlleVorlagen();
        // Goes back to the list page first, because the OK tap left the app on the detail page.
        await Geraet.AufMain(() => Geraet.Shell.GoToAsync("//Main/Probenerfassung"));
        await Geraet.AufMain(() => Proben.ProbenButtonGeklicktCommand.ExecuteAsync(null));
        Assert.Equal(2, Proben.UngesendeteProben.Count);
        // Index 1 is the sample added after the template-based one, and its description stays
        // empty.
        Assert.Equal("", Proben.UngesendeteProben[1].ErhalteProbe().Bezeichnung);

        // With no number left, the dialog says so and nothing is created.
        for (var i = 0; i < 3; i++)
            await Geraet.AufMain(() => Geraet.Dienst<IProbenService>().SpeichereProbeAsync(new Probe()));
        await Geraet.AufMain(() => Geraet.Shell.GoToAsync("//Main/Probenerfassung"));
        var keineNummer = Geraet.AufMain(() => Proben.ProbenButtonGeklicktCommand.ExecuteAsync(null));
        var dialog = await Geraet.WartePopup<DialogPopup>();
        Assert.Equal("Keine Probennummer verfügbar", ((ViewModels.Dialog.DialogViewModel)dialog.BindingContext).DialogTitle);
        await Geraet.Tippe(dialog, "Zurück");
        await keineNummer;
        // The count stays at 5 (the template sample, the blank one and the three saved in the
        // loop), so the refused press added nothing.
        Assert.Equal(5, (await Geraet.Dienst<ProbenDatabase>().HoleProbenAsync()).Count);
    }

    /// <summary>
    /// With an unsent sample ticked, the same button command opens the send popup instead of the
    /// new-sample popup. Its task is discarded, so callers only work with the popup.
    /// </summary>
    static async Task<ProbeSendenPopup> SendenPopup()
    {
        _ = Geraet.AufMain(() => Proben.ProbenButtonGeklicktCommand.ExecuteAsync(null));
        return await Geraet.WartePopup<ProbeSendenPopup>();
    }

    [Fact]
    public async Task Proben_senden_freigeben_oder_nur_senden_und_Fehler_des_Portals()
    {
        // A sample under a number the portal never reserved for this device.
        await Geraet.AufMain(() => Geraet.Dienst<Services.Anmeldung.IAnmeldungService>().LogoutAsync(true));
        // Written straight into the SQLite file while logged out, so the app first sees it when
        // the login loads the unsent list.
        await new SQLiteAsyncConnection(Konstanten.DatabasePath).InsertAsync(new Probe { ProbenNr = 999999, Bezeichnung = "Fremd" });
        await Geraet.Anmelden();
        await Geraet.Warte(() => Proben.UngesendeteProben.Count == 1, "fremde Probe");
        var service = Geraet.Dienst<IProbenService>();
        var erste = await Geraet.AufMain(() => service.SpeichereProbeAsync(new Probe { Bezeichnung = "Erste" }));
        var zweite = await Geraet.AufMain(() => service.SpeichereProbeAsync(new Probe { Bezeichnung = "Zweite" }));
        // SpeichereProbenBildAsync gets only a file name, so the photo is first copied into the
        // bilder folder under AppDataDirectory. CreateDirectory also returns the folder if it
        // exists, and the true argument lets a rerun overwrite the file.
        File.Copy(Path.Combine("Daten", "gedreht.jpg"), Path.Combine(Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "bilder")).FullName, "foto.jpg"), true);
        var bild = await Geraet.Dienst<IBilderService>().SpeichereProbenBildAsync(erste.ProbenNr, "foto.jpg");
        // Marking the photo for sending is what puts it beside the sample's JSON at the portal.
        bild.Senden = true;
        await Geraet.Dienst<IBilderService>().AktualisiereProbenBild(bild);
        // The two saved samples are added to the list by hand, after the foreign one at index 0.
        await Geraet.AufMain(() => { Proben.UngesendeteProben.Add(new ObservableProbe(erste)); Proben.UngesendeteProben.Add(new ObservableProbe(zweite)); });

        // One selected: some; select all: all; again: none.
        await Geraet.AufMain(() => Proben.CheckboxWurdeGeklicktCommand.ExecuteAsync(Proben.UngesendeteProben[1]));
        // Index 1 is erste, so one of three ticked gives the partial mode.
        Assert.Equal(ProbenCheckboxKonstanten.TEILE, Proben.UngesendeteSelectionMode);
        await Geraet.AufMain(() => Proben.SelectClickedCommand.ExecuteAsync(null));
        Assert.Equal(ProbenCheckboxKonstanten.ALLE, Proben.UngesendeteSelectionMode);
        await Geraet.AufMain(() => Proben.SelectClickedCommand.ExecuteAsync(null));
        Assert.Equal(ProbenCheckboxKonstanten.KEINE, Proben.UngesendeteSelectionMode);

        // Offline the send button is off.
        await Geraet.AufMain(() => Proben.CheckboxWurdeGeklicktCommand.ExecuteAsync(Proben.UngesendeteProben[1]));
        StandInDevice.SetOnline(false);
        var popup = await SendenPopup();
        var senden = popup.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == "Senden");
        // Checked while offline. The same button instance is watched below and turns on without
        // reopening the popup.
        Assert.False(senden.IsEnabled);
        StandInDevice.SetOnline(true);
        await Geraet.Warte(() => senden.IsEnabled, "Senden wieder an");

        // Send and release: sample, its photo and the release arrive; the sample moves to the sent list.
        await Geraet.Tippe(popup, "Senden");
        // Waits until the sample moves to the sent list, then checks the JSON file, the photo
        // folder and the line in freigaben.txt under Geraet.Empfang.
        await Geraet.Warte(() => Proben.GesendeteProben.Any(p => p.ProbenNr == erste.ProbenNr), "gesendet");
        Assert.True(File.Exists(Path.Combine(Geraet.Empfang, $"probe-{erste.ProbenNr}.json")));
        Assert.True(File.Exists(Path.Combine(Geraet.Empfang, $"probe-{erste.ProbenNr}-bilder", "foto.jpg")));
        Assert.Contains($"{erste.ProbenNr}", File.ReadAllLines(Path.Combine(Geraet.Empfang, "freigaben.txt")));
        Assert.True((await Geraet.Dienst<ProbenDatabase>().HoleGesendeteProbenAsync()).Single(p => p.ProbenNr == erste.ProbenNr).freigegeben);

        // Only send: stored at the portal, not released.
        await Geraet.AufMain(() => Proben.CheckboxWurdeGeklicktCommand.ExecuteAsync(Proben.UngesendeteProben.Single(p => p.ProbenNr == zweite.ProbenNr)));
        popup = await SendenPopup();
        // With the switch named freigebenToggle off, the sample is sent without being released.
        await Geraet.AufMain(() => popup.FindByName<Switch>("freigebenToggle").IsToggled = false);
        await Geraet.Tippe(popup, "Senden");
        await Geraet.Warte(() => Proben.GesendeteProben.Any(p => p.ProbenNr == zweite.ProbenNr), "nur gesendet");
        Assert.True(File.Exists(Path.Combine(Geraet.Empfang, $"probe-{zweite.ProbenNr}.json")));
        // No whole line of freigaben.txt equals this sample's number.
        Assert.DoesNotContain($"{zweite.ProbenNr}", File.ReadAllLines(Path.Combine(Geraet.Empfang, "freigaben.txt")));

        // The portal refuses the foreign number: alert, the sample stays unsent.
        await Geraet.AufMain(() => Proben.CheckboxWurdeGeklicktCommand.ExecuteAsync(Proben.UngesendeteProben.Single(p => p.ProbenNr == 999999)));
        popup = await SendenPopup();
        await Geraet.Tippe(popup, "Senden");
        var alert = await Geraet.Warte(() => StandInDevice.Alerts.LastOrDefault(), "Alert");
        Assert.Equal("Die Probe konnte nicht gesendet werden", alert.Message);
        // Answering the alert lets the send flow finish, and the sample must still be among the
        // unsent ones.
        StandInDevice.AnswerAlert(true);
        Assert.Contains(Proben.UngesendeteProben, p => p.ProbenNr == 999999);

        // The refused sample stays selected until unticked.
        Assert.Equal(ProbenCheckboxKonstanten.ALLE, Proben.UngesendeteSelectionMode);
        await Geraet.AufMain(() => Proben.CheckboxWurdeGeklicktCommand.ExecuteAsync(Proben.UngesendeteProben.Single(p => p.ProbenNr == 999999)));
        Assert.Equal(ProbenCheckboxKonstanten.KEINE, Proben.UngesendeteSelectionMode);
    }

    [Fact]
    public async Task Gesendete_Proben_auswaehlen_und_aus_der_App_entfernen()
    {
        await Geraet.Anmelden(frisch: true);
        var gesendet = await Geraet.AufMain(async () =>
        {
            // Saved with gesendet set and placed straight into the sent list, skipping the send
            // popup.
            var probe = new ObservableProbe(await Geraet.Dienst<IProbenService>().SpeichereProbeAsync(new Probe { Bezeichnung = "Gesendet", gesendet = true }));
            Proben.GesendeteProben.Add(probe);
            return probe;
        });
        // With nothing ticked, the delete command cannot run.
        Assert.False(Proben.GesendeteProbenLoeschenCommand.CanExecute(null));

        await Geraet.AufMain(() => Proben.GesendeteProbenCheckboxWurdeGeklicktCommand.ExecuteAsync(gesendet));
        Assert.Equal(ProbenCheckboxKonstanten.ALLE, Proben.GesendeteSelectionMode);
        // Not awaited until the confirmation dialog has been answered with OK.
        var entfernen = Geraet.AufMain(() => Proben.GesendeteProbenLoeschenCommand.ExecuteAsync(null));
        await Geraet.Tippe(await Geraet.WartePopup<DialogPopup>(), "OK");
        await entfernen;

        Assert.DoesNotContain(gesendet, Proben.GesendeteProben);
        // The sample is gone from the database too, and the sent list's selection mode drops back
        // to none.
        Assert.DoesNotContain(await Geraet.Dienst<ProbenDatabase>().HoleProbenAsync(), p => p.ProbenNr == gesendet.ProbenNr);
        Assert.Equal(ProbenCheckboxKonstanten.KEINE, Proben.GesendeteSelectionMode);
    }
}
