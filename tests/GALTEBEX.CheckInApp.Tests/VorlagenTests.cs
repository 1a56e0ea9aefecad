/*
 * Walks through filling sample fields from the template page. This covers text templates with
 * search and length cutting, date and time templates, and the OCR tab, where words tapped on a
 * photo are appended. Helpers open the template page from a detail view model command and wait on
 * its route, pick an entry and tap the add button, or tap a recognised word's box. Each adding
 * step ends back on the detail page, where the field's value is asserted.
 */
using CommunityToolkit.Maui.Alerts;
using GALTEBEX.CheckInApp.Models;
using GALTEBEX.CheckInApp.Pages.ProbenDetail;
using GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;
using Microsoft.Maui.Controls.Shapes;

namespace GALTEBEX.CheckInApp.Tests;

public class VorlagenTests
{
    /// <summary>
    /// Runs the opening command on the main thread, waits for the template page's route and returns
    /// that page's view model so callers can read its lists.
    /// </summary>
    static async Task<ProbenDetailVorlagenViewModel> OeffneVorlagen(Func<Task> oeffnen)
    {
        await Geraet.AufMain(oeffnen);
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView/ProbenDetailVorlagenView");
        return (ProbenDetailVorlagenViewModel)Geraet.Shell.CurrentPage.BindingContext;
    }

    /// <summary>Picks the template in the page's list, then taps the add button.</summary>
    static async Task FuegeHinzu(ProbenDetailVorlagenViewModel vorlagen, string text)
    {
        var uebersicht = Geraet.Shell.CurrentPage.GetVisualTreeDescendants().OfType<ProbenDetailVorlagenUebersicht>().Single();
        // Single assumes the overview holds one list and one button, and the entry is picked by
        // its exact text.
        await Geraet.AufMain(() => uebersicht.GetVisualTreeDescendants().OfType<CollectionView>().Single().SelectedItem = vorlagen.TextVorlagen.Single(t => t.Text == text));
        await Geraet.AufMain(() => uebersicht.GetVisualTreeDescendants().OfType<Button>().Single().SendClicked());
        // Adding returns to the detail page, so the caller can read the field's new value once
        // this route is reached.
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView");
    }

    [Fact]
    public async Task Textvorlagen_fuer_Text_Datum_und_Zeit()
    {
        await Geraet.Anmelden(frisch: true);
        var vm = await Geraet.OeffneNeueProbe("Probe ");

        var vorlagen = await OeffneVorlagen(() => vm.OeffneVorlagenCommand.ExecuteAsync(vm.Beschreibung));
        Assert.Equal(["Apfelsaft naturtrüb", "Vollmilch 3,5 %"], vorlagen.TextVorlagen.Select(t => t.Text));
        var suche = Geraet.Shell.CurrentPage.GetVisualTreeDescendants().OfType<SearchBar>().Single();
        await Geraet.AufMain(() => suche.Text = "milch");
        await Geraet.Warte(() => vorlagen.TextVorlagen.Count == 1, "Suche");
        await FuegeHinzu(vorlagen, "Vollmilch 3,5 %");
        // The template is appended to the field's existing value, the "Probe " the sample was
        // opened with.
        Assert.Equal("Probe Vollmilch 3,5 %", vm.Beschreibung.Wert);

        // Cut to the field's length (Temperatur: 10), with a toast.
        vorlagen = await OeffneVorlagen(() => vm.OeffneVorlagenCommand.ExecuteAsync(vm.Temperatur));
        // The page's input now holds "sehr ". Adding "gekühlt" makes 12 characters, which are cut
        // to the first 10.
        await Geraet.AufMain(() => vorlagen.Eingabe = "sehr ");
        await FuegeHinzu(vorlagen, "gekühlt");
        Assert.Equal("sehr gekühlt"[..10], vm.Temperatur.Wert);
        Assert.StartsWith("Der Text wurde gekürzt", Toast.Shown[^1]);

        // A date or time template replaces the value the field already holds.
        await Geraet.AufMain(() => (vm.DatumProbenziehung.Wert, vm.ZeitpunktProbenziehung.Wert) = (new DateTime(2026, 11, 30), new TimeSpan(8, 0, 0)));
        vorlagen = await OeffneVorlagen(() => vm.OeffneDatumVorlagenCommand.ExecuteAsync(vm.DatumProbenziehung));
        await FuegeHinzu(vorlagen, "01.12.2026");
        Assert.Equal(new DateTime(2026, 12, 1), vm.DatumProbenziehung.Wert);

        vorlagen = await OeffneVorlagen(() => vm.OeffneZeitVorlagenCommand.ExecuteAsync(vm.ZeitpunktProbenziehung));
        await FuegeHinzu(vorlagen, "Ankunft 9:05 Uhr");
        // The hours and minutes are read out of the template's surrounding text.
        Assert.Equal(new TimeSpan(9, 5, 0), vm.ZeitpunktProbenziehung.Wert);
    }

    /// <summary>
    /// Only valid while the OCR page is the current page.
    /// </summary>
    static ProbenDetailVorlagenOCRViewModel Ocr => (ProbenDetailVorlagenOCRViewModel)Geraet.Shell.CurrentPage.BindingContext;

    /// <summary>A tap on the box of this word.</summary>
    static Task TippeWort(string wort) => Geraet.AufMain(() =>
    {
        var kasten = Geraet.Shell.CurrentPage.GetVisualTreeDescendants().OfType<Rectangle>()
            .First(r => r.GestureRecognizers.OfType<TapGestureRecognizer>().Single().CommandParameter is OCRWord w && w.text == wort);
        var tap = kasten.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        // Runs the recognizer's command with its parameter, as a tap on the box would.
        tap.Command.Execute(tap.CommandParameter);
    });

    static async Task<ProbenDetailViewModel> OeffneOcr(string bezeichnung)
    {
        var vm = await Geraet.OeffneNeueProbe(bezeichnung);
        var vorlagen = await OeffneVorlagen(() => vm.OeffneVorlagenCommand.ExecuteAsync(vm.Beschreibung));
        // Switches to tab 1, where FotoAufnehmenCommand takes the picture, and PointCameraAt sets
        // which image that capture gets.
        await Geraet.AufMain(() => vorlagen.TabIndex = 1);
        StandInDevice.PointCameraAt(System.IO.Path.Combine("Daten", "ocr-text.jpg"));
        await Geraet.AufMain(() => vorlagen.FotoAufnehmenCommand.ExecuteAsync(null));
        // Exactly one photo must exist, and tapping it opens the OCR page.
        await Geraet.AufMain(() => vorlagen.AufBildGeklicktCommand.ExecuteAsync(Assert.Single(vorlagen.Bilder)));
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView/ProbenDetailVorlagenView/ProbenDetailVorlagenOCR");
        return vm;
    }

    [Fact]
    public async Task Texterkennung_Woerter_antippen_und_uebernehmen()
    {
        await Geraet.Anmelden(frisch: true);
        var vm = await OeffneOcr("Probe");

        Assert.Equal(["Charge", "4711", "Milch"], Ocr.ErkannterTextAusOCR.lines.SelectMany(l => l.words).Select(w => w.text));
        await TippeWort("Charge");
        await TippeWort("4711");
        // Each tap appends the word with a space to the starting value "Probe".
        Assert.Equal("Probe Charge 4711", Ocr.Eingabe);
        await Geraet.AufMain(() => Ocr.AendereFarbeCommand.Execute("green"));
        Assert.Equal(Colors.Green, Ocr.ErkannterTextAusOCR.Farbe);

        // Pinching zooms the photo with its boxes, panning moves it.
        var (scale, x) = (Ocr.Scale, Ocr.TranslationX);
        await Geraet.AufMain(() =>
        {
            Ocr.PinchingCommand.Execute(new MR.Gestures.PinchEventArgs(2));
            Ocr.PanningCommand.Execute(new MR.Gestures.PanEventArgs(new Point(30, 0)));
        });
        // A pinch of factor 2 doubles the scale, and a pan of 30 shifts TranslationX by 30.
        Assert.Equal((scale * 2, x + 30), (Ocr.Scale, Ocr.TranslationX));

        await Geraet.AufMain(() => Ocr.OCRHinzufuegenCommand.ExecuteAsync(null));
        await Geraet.WarteSeite("//Main/Probenerfassung/ProbenDetailView");
        Assert.Equal("Probe Charge 4711", vm.Beschreibung.Wert);
    }

    [Fact]
    public async Task Texterkennung_entfernt_ein_Wort_wieder_und_lehnt_zu_lange_Texte_ab()
    {
        await Geraet.Anmelden(frisch: true);
        var vorher = new string('x', 73);
        await OeffneOcr(vorher);

        // 73 + " Charge" just fits into the description's 80; a second tap takes it out.
        await TippeWort("Charge");
        Assert.Equal(vorher + " Charge", Ocr.Eingabe);
        await TippeWort("Charge");
        Assert.Equal(vorher, Ocr.Eingabe);

        await TippeWort("Milch");
        await TippeWort("Charge");
        // After " Milch" the text is 79 characters. " Charge" would make 86, which is over 80, so
        // it is refused with a toast.
        Assert.Equal(vorher + " Milch", Ocr.Eingabe);
        Assert.StartsWith("Das Wort passt nicht mehr", Toast.Shown[^1]);
    }
}
