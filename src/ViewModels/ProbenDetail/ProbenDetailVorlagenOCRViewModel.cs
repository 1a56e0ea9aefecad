/*
 * Lets the user build a sample field's value from the words OCR found on a photo. Navigation hands
 * in the photo, a title and one of three field kinds. NavigatedToAsync takes the field's title,
 * value and length limit, parses the stored OCR answer and fits the image to the screen. Each
 * tapped box inserts its word at the cursor or takes the last insertion out again.
 * OCRHinzufuegenAsync writes the text into the field and leaves the page.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Models.Proben;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MR.Gestures;
using Microsoft.Maui.Graphics.Platform;

namespace GALTEBEX.CheckInApp.ViewModels.ProbenDetail
{
    /// <summary>
    /// Shows a photo with a box per word the OCR found; tapping boxes builds the text for a field.
    /// </summary>
    [QueryProperty(nameof(Bild), "bild")]
    [QueryProperty(nameof(Titel), "titel")]
    [QueryProperty(nameof(StringEingabeFeld), "stringEingabeFeld")]
    [QueryProperty(nameof(DatumEingabeFeld), "datumEingabeFeld")]
    [QueryProperty(nameof(ZeitEingabeFeld), "zeitEingabeFeld")]
    public partial class ProbenDetailVorlagenOCRViewModel : ViewModelBase
    {
        readonly INavigationService _navigationService;

        /// <summary>
        /// The text last put in by a tap on a box, so that a second tap on that box takes it out.
        /// </summary>
        string letzteEinfuegung = "";

        /// <summary>
        /// Read in NavigatedToAsync for its stored OCR answer and its file name under the app's
        /// picture folder, so it must be passed on navigation.
        /// </summary>
        public Bild Bild { get; set; }

        /// <summary>
        /// Only one of the three field properties is expected to be set; NavigatedToAsync uses the
        /// first non-null one, and all three go to SchreibeInFeldAsync.
        /// </summary>
        public ProbenStringEigenschaft StringEingabeFeld { get; set; }

        public ProbenDatumEigenschaft DatumEingabeFeld { get; set; }

        public ProbenZeitEigenschaft ZeitEingabeFeld { get; set; }

        [ObservableProperty]
        string titel = "";

        [ObservableProperty]
        string formularfeld = "";

        [ObservableProperty]
        string eingabe = "";

        /// <summary>
        /// Index in Eingabe where the next tapped word goes; it is clamped to the text's length
        /// before use.
        /// </summary>
        [ObservableProperty]
        int eingabeCursor;

        /// <summary>
        /// 99999 stands for no length limit, as on the template page.
        /// </summary>
        [ObservableProperty]
        int maximaleTextLaenge = 99999;

        [ObservableProperty]
        ObservableOCRPage erkannterTextAusOCR;

        [ObservableProperty]
        OCRDrawable drawable;

        [ObservableProperty]
        double width;

        [ObservableProperty]
        double height;

        [ObservableProperty]
        double containerWidth;

        [ObservableProperty]
        double containerHeight;

        [ObservableProperty]
        double scale = 1;

        [ObservableProperty]
        double translationX;

        [ObservableProperty]
        double translationY;

        public ProbenDetailVorlagenOCRViewModel(INavigationService navigationService, INetzwerkVerbindungService netzwerkVerbindungService) : base(netzwerkVerbindungService)
        {
            _navigationService = navigationService;
        }

        public override async Task NavigatedToAsync(NavigatedToEventArgs e)
        {
            // The first field that is set decides the title, the start value and the length, in
            // the order string, date, time.
            if (StringEingabeFeld != null)
            {
                Formularfeld = StringEingabeFeld.Titel;
                Eingabe = StringEingabeFeld.Wert ?? "";
                MaximaleTextLaenge = StringEingabeFeld.TextLaenge ?? 99999;
            }
            else if (DatumEingabeFeld != null)
            {
                Formularfeld = DatumEingabeFeld.Titel;
                Eingabe = DatumEingabeFeld.Wert.ToString() ?? "";
            }
            else if (ZeitEingabeFeld != null)
            {
                Formularfeld = ZeitEingabeFeld.Titel;
                // Example: a stored 7:05 shows as 07:05; no stored time leaves the input empty.
                Eingabe = ZeitEingabeFeld.Wert.HasValue ? ZeitEingabeFeld.Wert.Value.ToString("hh\\:mm") : "";
            }
            // The cursor starts behind the current value, so the first tapped word is appended.
            EingabeCursor = Eingabe.Length;

            ErkannterTextAusOCR = new ObservableOCRPage(OCRAntwort.ErhalteOCRAntwortAusString(Bild.OCRErgebnis).analyzeResult.readResults[0]);

            using (var datei = File.OpenRead(Path.Combine(FileSystem.AppDataDirectory, Konstanten.BilderOrdnerName, Bild.Pfad)))
            {
                Drawable = new OCRDrawable { image = PlatformImage.FromStream(datei, ImageFormat.Jpeg) };
            }
            Width = Drawable.image.Width;
            Height = Drawable.image.Height;

            // The photo fills the area between the input row (45) and the button row (80),
            // scaled to fit and centred.
            ContainerWidth = ScreenInfo.Current.ScreenBreite;
            ContainerHeight = ScreenInfo.Current.ScreenHoehe - 45 - 80;
            // Example: a 400 x 800 screen gives a 400 x 675 area. A 1000 x 1500 photo then gets
            // Scale min(0.4, 0.45) = 0.4, and the translations (400 − 1000) / 2 = −300 and (675 −
            // 1500) / 2 = −412.5 centre the unscaled photo on the area.
            Scale = Math.Min(ContainerWidth / Width, ContainerHeight / Height);
            TranslationX = (ContainerWidth - Width) / 2;
            TranslationY = (ContainerHeight - Height) / 2;
            await base.NavigatedToAsync(e);
        }

        [RelayCommand]
        public async Task KastenClickedAsync(KastenClickedArgs args)
        {
            var wort = args.OCRWord.text;
            if (args.Aktion == KastenClickedAktion.Entfernen)
            {
                // Only the most recent insertion can be taken out. Its last occurrence in the text
                // is removed and the cursor moves to where it stood. The record is then cleared,
                // so a further removal does nothing.
                var stelle = Eingabe.LastIndexOf(letzteEinfuegung, StringComparison.Ordinal);
                if (stelle >= 0 && letzteEinfuegung.Length > 0)
                {
                    Eingabe = Eingabe.Remove(stelle, letzteEinfuegung.Length);
                    EingabeCursor = stelle;
                }
                letzteEinfuegung = "";
                return;
            }

            // A word is separated by a space from the text before the cursor.
            var cursor = Math.Clamp(EingabeCursor, 0, Eingabe.Length);
            // Example: Eingabe Probe with the cursor at 5 and the word A12 gives Probe A12 with
            // the cursor at 9; after Probe and a trailing space the word goes in without another
            // space.
            var einfuegung = cursor > 0 && !char.IsWhiteSpace(Eingabe[cursor - 1]) ? " " + wort : wort;
            // The check counts the added space too: Probe plus " A12" needs 9 characters, so a
            // limit of 9 takes it and a limit of 8 rejects it.
            if (Eingabe.Length + einfuegung.Length > MaximaleTextLaenge)
            {
                // The box keeps its state: the word was not taken.
                args.Cancel = true;
                await Toast.Make("Das Wort passt nicht mehr, die erlaubte Textlänge ist " + MaximaleTextLaenge, duration: ToastDuration.Short).Show();
                return;
            }

            Eingabe = Eingabe.Insert(cursor, einfuegung);
            EingabeCursor = cursor + einfuegung.Length;
            letzteEinfuegung = einfuegung;
        }

        [RelayCommand]
        public void AendereFarbe(string farbe)
        {
            // Parses the colour string from the command parameter and sets it as the recognised
            // page's colour.
            ErkannterTextAusOCR.Farbe = Color.Parse(farbe);
        }

        [RelayCommand]
        public void Pinching(PinchEventArgs e)
        {
            // Each pinch step multiplies, so two steps of 1.1 give 1.21 times the scale before
            // them.
            Scale *= e.DeltaScale;
        }

        [RelayCommand]
        public void Panning(PanEventArgs e)
        {
            TranslationX += e.DeltaDistance.X;
            TranslationY += e.DeltaDistance.Y;
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task OCRHinzufuegenAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // The value is written before navigating, so the page only leaves after
                // SchreibeInFeldAsync has finished.
                await ProbenDetailVorlagenViewModel.SchreibeInFeldAsync(Eingabe, StringEingabeFeld, DatumEingabeFeld, ZeitEingabeFeld);
                // Back past the template page to the sample's detail page.
                await _navigationService.NavigateToAsync("../..");
            });
        }

        protected override void ChangeCanExecuteCommands(CanExecuteChangedArgs args)
        {
            base.ChangeCanExecuteCommands(args);

            // The generated OCR command is re-queried along with the base's commands whenever
            // their CanExecute may have changed.
            OCRHinzufuegenCommand.NotifyCanExecuteChanged();
        }
    }
}
