/*
 * Lets the user fill one sample form field (text, date or time) from a list of text templates or
 * from photos with OCR. Navigation supplies the title, sample number, images and field objects,
 * and NavigatedToAsync uses the first non-null field in the order text, date, time. It then loads
 * the templates for that field's label. Tab 0 searches and applies templates: SchreibeInFeldAsync
 * writes the result into the field object, then the page navigates back. Tab 1 takes photos,
 * stores them under the sample number and opens an OCR page with the same field objects. Command
 * availability combines TabIndex, the selection and the base class's CanExecute.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Extensions;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Models.Proben;
using GALTEBEX.CheckInApp.Services.Bilder;
using GALTEBEX.CheckInApp.Services.Kamera;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Proben;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace GALTEBEX.CheckInApp.ViewModels.ProbenDetail
{
    [QueryProperty(nameof(Titel), "titel")]
    [QueryProperty(nameof(ProbenNr), "probenNr")]
    [QueryProperty(nameof(Bilder), "probenBilder")]
    [QueryProperty(nameof(StringEingabeFeld), "stringEingabeFeld")]
    [QueryProperty(nameof(DatumEingabeFeld), "datumEingabeFeld")]
    [QueryProperty(nameof(ZeitEingabeFeld), "zeitEingabeFeld")]
    public partial class ProbenDetailVorlagenViewModel : ViewModelBase
    {
        [ObservableProperty]
        ProbenStringEigenschaft stringEingabeFeld;

        [ObservableProperty]
        ProbenDatumEigenschaft datumEingabeFeld;

        [ObservableProperty]
        ProbenZeitEigenschaft zeitEingabeFeld;


        /// <summary>
        /// Tab 0 shows the templates and tab 1 the pictures; every change re-evaluates all four
        /// commands, because each one is tied to a tab.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(AufBildGeklicktCommand), nameof(FotoAufnehmenCommand), nameof(TextvorlagenHinzufuegenCommand), nameof(SucheInTextVorlagenCommand))]
        int tabIndex;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(TextvorlagenHinzufuegenCommand))]
        bool textVorlagenVorhanden;

        /// <summary>
        /// Suche sets this to null when a new filter hides the selected template, which disables
        /// the add command.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(AufBildGeklicktCommand), nameof(FotoAufnehmenCommand), nameof(SucheInTextVorlagenCommand), nameof(TextvorlagenHinzufuegenCommand))]
        [NotifyCanExecuteChangedFor(nameof(TextvorlagenHinzufuegenCommand))]
        Textvorlage ausgewaehlteTextVorlage;

        [ObservableProperty]
        string sucheInTextVorlagenText = "";

        [ObservableProperty]
        string eingabe = "";

        /// <summary>
        /// 99999 is used as the limit when the field gives none, so in practice text is not cut.
        /// </summary>
        [ObservableProperty]
        int textLaenge = 99999;

        /// <summary>
        /// -1 means no sample number was passed; FotoAufnehmenAsync refuses to take a photo in that
        /// case.
        /// </summary>
        [ObservableProperty]
        int probenNr = -1;

        [ObservableProperty]
        string formularfeld = "";

        [ObservableProperty]
        string eingabeSchluessel = "";

        [ObservableProperty]
        string titel = "";

        [ObservableProperty]
        double _tabWidth;

        readonly IBilderService _bilderService;
        readonly IProbenService _probenService;
        readonly IKameraService _kameraService;
        readonly INetzwerkVerbindungService _netzwerkVerbindungService;
        readonly INavigationService _navigationService;

        /// <summary>
        /// TextVorlagen is the list on screen, and the full list behind it is kept in
        /// alleTextVorlagen.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Textvorlage> textVorlagen = new ObservableCollection<Textvorlage>();

        /// <summary>
        /// Loaded once per navigation; every search filters from this list, so clearing the search
        /// can restore all entries.
        /// </summary>
        IList<Textvorlage> alleTextVorlagen = new List<Textvorlage>();

        [ObservableProperty]
        ObservableCollection<ObservableBild> bilder = new ObservableCollection<ObservableBild>();

        /// <summary>
        /// Each search swaps in a fresh source and cancels the old one, so only the most recent
        /// delay can finish.
        /// </summary>
        CancellationTokenSource _throttleCts = new CancellationTokenSource();

        public ProbenDetailVorlagenViewModel(IProbenService probenService, INetzwerkVerbindungService netzwerkVerbindungService, IBilderService bilderService, IKameraService kameraService, INavigationService navigationService) : base(netzwerkVerbindungService)
        {
           _probenService = probenService;
            _bilderService = bilderService;
            _kameraService = kameraService;
            _netzwerkVerbindungService = netzwerkVerbindungService;
            _navigationService = navigationService;

            // The helper is created for two tabs and reports widths through the callback, which
            // stores them in TabWidth for binding.
            _ = new SharpnadoTabWidthHelper(2, value =>
            {
                TabWidth = value;
            });
        }

        public override async Task NavigatedToAsync(NavigatedToEventArgs e)
        {
            // Fills the label, shown value, length limit and title from whichever field was
            // passed; if none was passed, these properties keep their current values.
            string anzeigewert = null;
            if (StringEingabeFeld != null) 
            {
                    EingabeSchluessel = StringEingabeFeld.Label;
                    anzeigewert = StringEingabeFeld.Wert;
                    TextLaenge = StringEingabeFeld.TextLaenge ?? 99999;
                    Formularfeld = StringEingabeFeld.Titel;
            }
            else if (DatumEingabeFeld != null)
            {
                    EingabeSchluessel = DatumEingabeFeld.Label;
                    anzeigewert = DatumEingabeFeld.Wert.ToString();
                    TextLaenge = 99999;
                    Formularfeld = DatumEingabeFeld.Titel;
            }
            else if (ZeitEingabeFeld != null)
            {
                    EingabeSchluessel = ZeitEingabeFeld.Label;
                    // A time is shown as two-digit hours and minutes, for example 7 h 5 min as
                    // "07:05"; a missing time becomes an empty string.
                    anzeigewert = ZeitEingabeFeld.Wert.HasValue ? ZeitEingabeFeld.Wert.Value.ToString("hh\\:mm") : "";
                    TextLaenge = 99999;
                    Formularfeld = ZeitEingabeFeld.Titel;
            }

            Eingabe = anzeigewert ?? "";

            // Templates are looked up by the field's label, and TextVorlagenVorhanden gates the
            // add command.
            alleTextVorlagen = await _probenService.HoleTextvorlagenAsync(EingabeSchluessel);
            TextVorlagen = new ObservableCollection<Textvorlage>(alleTextVorlagen);
            TextVorlagenVorhanden = alleTextVorlagen.Count > 0;
        }

        bool IstTextvorlagenView()
        {
            return CanExecute() && TabIndex == 0;
        }

        [RelayCommand(CanExecute = nameof(IstTextvorlagenView))]
        public async Task SucheInTextVorlagenAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                await DebouncedSucheAsync();
            });
        }

        async Task DebouncedSucheAsync()
        {
            try
            {
                // Swap first, then cancel the previous source; the token read on the next line
                // already belongs to the new source.
                Interlocked.Exchange(ref _throttleCts, new CancellationTokenSource()).Cancel();
                // If another search arrives within 500 ms, this delay is cancelled and the
                // continuation does not run. The cancelled continuation then throws when awaited,
                // and the empty catch swallows that exception.
                await Task.Delay(TimeSpan.FromMilliseconds(500), _throttleCts.Token)
                      .ContinueWith(task =>
                      {
                          // The continuation runs on the captured synchronization context, so the
                          // collection is replaced on the thread that started the search.
                          Suche();
                      },
                      CancellationToken.None,
                      TaskContinuationOptions.OnlyOnRanToCompletion,
                      TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch {}
        }

        /// <summary>
        /// Matching ignores case by lowering both sides, so "KALT" finds "Probe kalt". An empty
        /// search text restores the full list.
        /// </summary>
        void Suche()
        {
            if (SucheInTextVorlagenText.Length > 0)
            {
                var query = SucheInTextVorlagenText;
                var filteredContacts = alleTextVorlagen.Where(c => c.Text.ToLower().Contains(query.ToLower())).ToArray();
                TextVorlagen = new ObservableCollection<Textvorlage>(filteredContacts);

                if (AusgewaehlteTextVorlage != null)
                {
                    if (!filteredContacts.Contains(AusgewaehlteTextVorlage))
                    {
                        AusgewaehlteTextVorlage = null;
                    }
                }
            }
            else
            {
                TextVorlagen = new ObservableCollection<Textvorlage>(alleTextVorlagen);
            }
        }

        /// <summary>
        /// Builds the result, writes it into the field, and then returns to the previous page with
        /// "..".
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanAddTextvorlage))]
        public async Task TextvorlagenHinzufuegenAsync() {

            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // With no template selected, the current input is written unchanged.
                string ergebnis = Eingabe;
                if (AusgewaehlteTextVorlage != null) {
                    // The trimmed template is appended directly to the current text input with no
                    // separator, for example "Probe " + " kalt " gives "Probe kalt". For a date or
                    // time it replaces the value shown.
                    ergebnis = (StringEingabeFeld != null ? Eingabe : "") + AusgewaehlteTextVorlage.Text.Trim();
                }

                await SchreibeInFeldAsync(ergebnis, StringEingabeFeld, DatumEingabeFeld, ZeitEingabeFeld);

                await _navigationService.NavigateToAsync("..", null);

            });
        }

        /// <summary>
        /// Writes the text into whichever of the three fields is set: a text cut to the field's
        /// length, a German short date, or the first h:mm of the text as a time.
        /// </summary>
        public static async Task SchreibeInFeldAsync(string ergebnis, ProbenStringEigenschaft StringEingabeFeld, ProbenDatumEigenschaft DatumEingabeFeld, ProbenZeitEigenschaft ZeitEingabeFeld)
        {
            if (StringEingabeFeld != null) {

                // TextLaenge is nullable; when it is null the comparison is false, so the text is
                // kept whole. With a limit of 10 and 14 characters, the first 10 are kept and a
                // toast reports the cut.
                if (ergebnis.Length > StringEingabeFeld.TextLaenge)
                {
                    ergebnis = ergebnis.Substring(0, StringEingabeFeld.TextLaenge.Value);

                    await Toast.Make("Der Text wurde gekürzt, Auswahl war größer als die erlaubte Textlänge von " + StringEingabeFeld.TextLaenge.ToString(), duration: ToastDuration.Short).Show();
                }
                StringEingabeFeld.Wert = ergebnis;

            } else if (DatumEingabeFeld != null) {
                if (ergebnis != null) { 

                    DateTime d;
                    // The German short date pattern puts day, month and year in that order,
                    // separated by dots.
                    var culture = new CultureInfo("de-DE");
                    ergebnis.ToString();
                    // All spaces are removed, then the whole text must match the German short
                    // date pattern exactly. Any other text in front of the date therefore makes
                    // parsing fail.
                    if (DateTime.TryParseExact(ergebnis.Replace(" ", ""), culture.DateTimeFormat.ShortDatePattern, culture, DateTimeStyles.None, out d))
                    {
                        DatumEingabeFeld.Wert = d;
                    }
                    else {
                        await Toast.Make("Es wurde kein Datum erkannt.", duration: ToastDuration.Short).Show();
                    }
                }
                
            } else if (ZeitEingabeFeld != null) {
                if (ergebnis != null) { 
                    string input = ergebnis.ToString() ?? "";
                    // Spaces are removed first, so "7 : 45" also matches the pattern below.
                    input = input.Replace(" ", "");
                    // Only the first match is used; for example, "ca. 7:45 Uhr" yields "7:45". A
                    // one-digit hour is then padded to "07:45".
                    Regex r = new Regex("[0-9]{1,2}:[0-9]{2}");
                    var matches = r.Matches(input);
                    if (matches.Count > 0)
                    {
                        string str = matches[0].Value;
                        if (str.Split(":")[0].Length < 2) {
                            str = "0" + str;
                        }
                        // The hh and mm parts must be valid clock values, so a match such as
                        // "25:00" fails to parse and shows the same toast as no match at all.
                        if (TimeSpan.TryParseExact(str, "hh\\:mm", System.Globalization.CultureInfo.CurrentCulture, out TimeSpan d))
                            ZeitEingabeFeld.Wert = d;
                        else
                            await Toast.Make("Es wurde keine Uhrzeit erkannt.", duration: ToastDuration.Short).Show();
                    } else {
                        await Toast.Make("Es wurde keine Uhrzeit erkannt.", duration: ToastDuration.Short).Show();
                    }
                }
            }
        }

        /// <summary>
        /// Adding needs a loaded template list, a selection and the template tab, on top of the
        /// base condition.
        /// </summary>
        bool CanAddTextvorlage()
        {
            return CanExecute() && TextVorlagenVorhanden && AusgewaehlteTextVorlage != null && TabIndex == 0;
        }

        bool IstBilderView()
        {
            return CanExecute() && TabIndex == 1;
        }

        [RelayCommand(CanExecute = nameof(IstBilderView))]
        public async Task FotoAufnehmenAsync()
        {
            // Eine Aktion, die sehr lange dauern, oder wichtig sein könnte.
            // Wir setzen die Busyanzeige, sowie das Ausschalen der Aktionen
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    // Missing services or no sample number end up in the catch below, which shows
                    // the message as a toast.
                    if (_kameraService == null || _bilderService == null || ProbenNr == -1) {
                        throw new Exception("Es kann kein Foto aufgenommen werden");
                    }

                    var output = await _kameraService.FotoAufnehmenAsync();

                    // An empty photo result is not stored and adds no picture.
                    if (output.Length > 0)
                    {
                        // The picture is saved under the sample number, and the returned object is
                        // wrapped and added to the list shown.
                        var probenBild = await _bilderService.SpeichereProbenBildAsync(ProbenNr, output);

                        ObservableBild bild = new ObservableBild(probenBild);
                        Bilder.Add(bild);
                    }
                }
                catch (Exception exc)
                {
                    await Toast.Make(exc.Message, duration: ToastDuration.Short).Show();
                }
            });
        }

        [RelayCommand(CanExecute = nameof(IstBilderView))]
        public async Task AufBildGeklicktAsync(ObservableBild bild)
        {
            // Eine Aktion, die sehr lange dauern, oder wichtig sein könnte.
            // Wir setzen die Busyanzeige, sowie das Ausschalen der Aktionen
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // OCR is requested only for pictures without a result yet and needs a network
                // connection; pictures that already have one open directly.
                if (!bild.HatOCRErgebnis) {
                    if (!IstOnline) {
                        await Toast.Make("Netzwerkverbindung wird benötigt, um OCR zu erhalten", duration: ToastDuration.Short).Show();
                        return;
                    }

                    // The loading popup is disposed when this block ends, right after the OCR
                    // call.
                    using var popupResult = Shell.Current.ShowLadeanzeigePopup();
                    await LadeFotoOCRAsync(bild);
                }

                // The OCR page gets the same field objects, so it can write into the field itself.
                // Navigation also happens when loading OCR failed.
                var navigationParameter = new Dictionary<string, object>();
                navigationParameter.Add("bild", bild.ErhalteBild());
                navigationParameter.Add("titel", Titel);
                navigationParameter.Add("datumEingabeFeld", DatumEingabeFeld);
                navigationParameter.Add("zeitEingabeFeld", ZeitEingabeFeld);
                navigationParameter.Add("stringEingabeFeld", StringEingabeFeld);

                string route = $"/ProbenDetailVorlagenOCR";

                await Shell.Current.GoToAsync(route, true, navigationParameter);

            });
        }

        /// <summary>
        /// Any failure, including the missing service, is shown as a toast, and HatOCRErgebnis
        /// keeps its old value.
        /// </summary>
        async Task LadeFotoOCRAsync(ObservableBild bild)
        {
                try {
                    if (_bilderService == null)
                    {
                        throw new Exception();
                    }

                    await _bilderService.HoleBildOCRAsync(bild.ErhalteBild());
                    // The flag comes from the picture's own OCRErgebnis after the service call, so
                    // an empty result leaves the picture marked as without OCR.
                    bild.HatOCRErgebnis = bild.OCRErgebnis.Length > 0;

                }catch{
                    await Toast.Make("OCR konnte nicht geladen werden.", duration: ToastDuration.Short).Show();
                }
        }

        /// <summary>
        /// Whenever the base class reports a change, all four commands are re-checked so the
        /// buttons follow the current state.
        /// </summary>
        protected override void ChangeCanExecuteCommands(CanExecuteChangedArgs args)
        {
            base.ChangeCanExecuteCommands(args);

            AufBildGeklicktCommand.NotifyCanExecuteChanged();
            FotoAufnehmenCommand.NotifyCanExecuteChanged();
            SucheInTextVorlagenCommand.NotifyCanExecuteChanged();
            TextvorlagenHinzufuegenCommand.NotifyCanExecuteChanged();
        }
    }
}
