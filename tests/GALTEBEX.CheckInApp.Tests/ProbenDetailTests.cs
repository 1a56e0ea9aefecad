/*
 * Covers the sample detail page: form input flowing into the stored sample, the required
 * description, the question about unsaved changes, the field-label converter, deleting a sample
 * with its photos, and taking, turning, selecting and deleting photos. Form values are set through
 * the controls found by Feld, so they pass through the page's bindings as a user's input would.
 * StandInDevice supplies the camera image and records the alerts, which the tests answer. Each
 * async test starts from a wiped device and opens a new sample through Geraet.OeffneNeueProbe.
 */
using CommunityToolkit.Maui.Alerts;
using GALTEBEX.CheckInApp.Controls;
using GALTEBEX.CheckInApp.Data;
using GALTEBEX.CheckInApp.Extensions.BindingConverter;
using GALTEBEX.CheckInApp.Pages.Dialog;
using GALTEBEX.CheckInApp.Pages.ProbenDetail;
using GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular;
using GALTEBEX.CheckInApp.ViewModels.Proben;
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;

namespace GALTEBEX.CheckInApp.Tests;

public class ProbenDetailTests
{
    /// <summary>
    /// Finds the first control of type T on the current page whose BindingContext is the given
    /// field object, and throws if there is none.
    /// </summary>
    static T Feld<T>(object feld) where T : View => Geraet.Shell.CurrentPage.GetVisualTreeDescendants().OfType<T>().First(v => v.BindingContext == feld);

    [Fact]
    public async Task Formular_schreibt_in_die_Probe_Pflichtfeld_und_ungespeicherte_Aenderungen()
    {
        await Geraet.Anmelden(frisch: true);
        var vm = await Geraet.OeffneNeueProbe("Alt");

        // Going back with unsaved changes asks; Cancel stays on the page.
        await Geraet.AufMain(() => Feld<Entry>(vm.Beschreibung).Text = "");
        // Started without await, because going back stays pending until the dialog is answered.
        var zurueck = Geraet.AufMain(() => Geraet.Shell.GoToAsync(".."));
        var dialog = await Geraet.WartePopup<DialogPopup>();
        Assert.Equal("Es gibt ungespeicherte Änderungen.", ((ViewModels.Dialog.DialogViewModel)dialog.BindingContext).DialogText);
        await Geraet.Tippe(dialog, "Abbrechen");
        await zurueck;
        Assert.IsType<ProbenDetailView>(Geraet.Shell.CurrentPage);

        // The description is required.
        var ungueltig = Geraet.AufMain(() => vm.SpeichereProbeCommand.ExecuteAsync(null));
        var alert = await Geraet.Warte(() => StandInDevice.Alerts.LastOrDefault(), "Alert");
        Assert.Equal("Einige Eingaben sind ungültig", alert.Message);
        StandInDevice.AnswerAlert(true);
        await ungueltig;
        var nummer = int.Parse(vm.Titel.Split(' ')[1]);
        Assert.Equal("Alt", (await Geraet.Dienst<ProbenDatabase>().HoleProbenAsync()).Single(p => p.ProbenNr == nummer).Bezeichnung);

        await Geraet.AufMain(() =>
        {
            Feld<Entry>(vm.Beschreibung).Text = "Neu";
            Feld<NullableDatePicker>(vm.DatumProbenziehung).NullableDate = new DateTime(2026, 12, 1);
            Feld<NullableTimePicker>(vm.ZeitpunktProbenziehung).NullableTime = new TimeSpan(9, 5, 0);
        });
        await Geraet.AufMain(() => vm.SpeichereProbeCommand.ExecuteAsync(null));

        await Geraet.WarteSeite("//Main/Probenerfassung");
        var gespeichert = (await Geraet.Dienst<ProbenDatabase>().HoleProbenAsync()).Single(p => p.ProbenNr == nummer);
        // The date is stored as a DateTime and the time as "HH:mm" text, so 9 h 5 min becomes
        // "09:05".
        Assert.Equal(("Neu", new DateTime(2026, 12, 1), "09:05"), (gespeichert.Bezeichnung, gespeichert.DatumProbenziehung, gespeichert.ZeitpunktProbenziehung));
        // The list entry in ProbenViewModel is updated as well, not only the database row.
        Assert.Equal("Neu", Geraet.Dienst<ProbenViewModel>().UngesendeteProben.Single(p => p.ProbenNr == nummer).Bezeichnung);
    }

    [Fact]
    public void Feldbezeichnung_vor_dem_Laden_der_Bezeichnungen_ist_der_Labelname()
    {
        // Before the labels are loaded the converter gets null and shows LabelName itself; once
        // the dictionary is there, the same key maps to its label.
        var converter = new ProbenEigenschaftsbezeichnungConverter { LabelName = "Eigenschaften1" };
        Assert.Equal("Eigenschaften1", converter.Convert(null, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal("Verpackung", converter.Convert(new Dictionary<string, string> { ["Eigenschaften1"] = "Verpackung" }, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture));
    }

    [Fact]
    public async Task Probe_loeschen_entfernt_Probe_und_Bilder()
    {
        await Geraet.Anmelden(frisch: true);
        var vm = await Geraet.OeffneNeueProbe("Weg");
        var nummer = int.Parse(vm.Titel.Split(' ')[1]);
        var proben = Geraet.Dienst<ProbenViewModel>();
        // Ticking the checkbox selects the sample, so the test can check that the selection mode
        // drops back to "KEINE" once the sample is deleted.
        await Geraet.AufMain(() => proben.CheckboxWurdeGeklicktCommand.ExecuteAsync(proben.UngesendeteProben.Single(p => p.ProbenNr == nummer)));
        StandInDevice.PointCameraAt(Path.Combine("Daten", "gedreht.jpg"));
        await Geraet.AufMain(() => vm.FotoAufnehmenCommand.ExecuteAsync(null));
        // Photo files lie under AppDataDirectory/bilder with the path stored in the photo's
        // record.
        var datei = Path.Combine(FileSystem.AppDataDirectory, "bilder", Assert.Single(vm.Bilder).ErhalteBild().Pfad);

        var loeschen = Geraet.AufMain(() => vm.LoescheProbeCommand.ExecuteAsync(null));
        await Geraet.Tippe(await Geraet.WartePopup<DialogPopup>(), "OK");
        await loeschen;

        await Geraet.WarteSeite("//Main/Probenerfassung");
        Assert.DoesNotContain(proben.UngesendeteProben, p => p.ProbenNr == nummer);
        // With the selected sample gone, the button creates a new sample again.
        Assert.Equal("KEINE", proben.UngesendeteSelectionMode);
        Assert.DoesNotContain(await Geraet.Dienst<ProbenDatabase>().HoleProbenAsync(), p => p.ProbenNr == nummer);
        // Both the photo rows and the file on disk have to be gone after the sample is deleted.
        Assert.Empty(await Geraet.Dienst<BilderDatabase>().HoleBilderZurProbe(nummer));
        Assert.False(File.Exists(datei));
    }

    [Fact]
    public async Task Fotos_aufnehmen_gedreht_auswaehlen_und_loeschen()
    {
        await Geraet.Anmelden(frisch: true);
        var vm = await Geraet.OeffneNeueProbe("Mit Foto");
        var nummer = int.Parse(vm.Titel.Split(' ')[1]);

        // The photos tab lists the sample's photos once it is shown.
        await Geraet.AufMain(() => vm.TabIndex = 1);
        await Geraet.Warte(() => Geraet.Shell.CurrentPage.GetVisualTreeDescendants().OfType<ProbenDetailBilderListe>().FirstOrDefault(), "Bilderliste");

        StandInDevice.PointCameraAt(null);
        await Geraet.AufMain(() => vm.FotoAufnehmenCommand.ExecuteAsync(null));
        Assert.Equal("Es wurde kein Bild aufgenommen.", Toast.Shown[^1]);

        // 400 x 300 with EXIF "turn by 90°": stored turned, 1000 px wide, without the turn tag.
        StandInDevice.PointCameraAt(Path.Combine("Daten", "gedreht.jpg"));
        await Geraet.AufMain(() => vm.FotoAufnehmenCommand.ExecuteAsync(null));
        var bild = Assert.Single(vm.Bilder);
        var datei = Path.Combine(FileSystem.AppDataDirectory, "bilder", bild.ErhalteBild().Pfad);
        using (var foto = SkiaSharp.SKBitmap.Decode(datei))
        {
            // The 400 × 300 image, turned, is 300 × 400, then scaled to 1000 px wide: 400 × 1000 /
            // 300 = 1333.
            Assert.Equal((1000, 1333), (foto.Width, foto.Height));
            // The red band at the top of the picture is on the right after the turn.
            Assert.True(foto.GetPixel(990, 600) is { Red: > 200, Green: < 60 });
            Assert.True(foto.GetPixel(10, 600) is { Red: > 200, Green: > 200 });
        }
        // EXIF orientation 1 means the image needs no turning; the default 0 would show the tag is
        // missing altogether.
        Assert.Equal(1, new Android.Media.ExifInterface(datei).GetAttributeInt(Android.Media.ExifInterface.TagOrientation, 0));

        // Selecting the photo marks it to be sent, which the save writes as Senden.
        await Geraet.AufMain(() => vm.ToggleInUISelectedCommand.ExecuteAsync(bild));
        await Geraet.AufMain(() => vm.SpeichereProbeCommand.ExecuteAsync(null));
        Assert.True(Assert.Single(await Geraet.Dienst<BilderDatabase>().HoleBilderZurProbe(nummer)).Senden);

        await Geraet.AufMain(() => Geraet.Dienst<ViewModels.Proben.ProbenViewModel>().GeheZuProbenDetailCommand.ExecuteAsync(
            Geraet.Dienst<ProbenViewModel>().UngesendeteProben.Single(p => p.ProbenNr == nummer)));
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView");
        // The view model is taken from the page that was opened again, not reused from before.
        var wieder = (ProbenDetailViewModel)Geraet.Shell.CurrentPage.BindingContext;
        // Photos are loaded by the command here, because this test leaves the photos tab hidden.
        await Geraet.AufMain(() => wieder.LadeBilderCommand.ExecuteAsync(null));
        var loeschen = Geraet.AufMain(() => wieder.FotoLoeschenCommand.ExecuteAsync(Assert.Single(wieder.Bilder)));
        await Geraet.Tippe(await Geraet.WartePopup<DialogPopup>(), "OK");
        await loeschen;
        Assert.Empty(wieder.Bilder);
        Assert.Empty(await Geraet.Dienst<BilderDatabase>().HoleBilderZurProbe(nummer));
        Assert.False(File.Exists(datei));
    }
}
