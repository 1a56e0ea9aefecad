/*
 * Edits a single sample. Shell passes in an ObservableProbe, and the code copies it into a working
 * Probe. Each editable field is wrapped in a property object that is bound to that copy by
 * property name and carries a label, a template value, an optional regex and a number. Saving
 * validates the regexes, persists the copy and any changed image selections, and only then writes
 * the values back into the incoming object. Leaving with unsaved changes is caught by a
 * Shell.Navigating handler that is subscribed in NavigatedToAsync and removed in
 * NavigatedFromAsync. Images are loaded lazily and shared with the template view.
 */
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.Models.Proben;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.PopUp;
using GALTEBEX.CheckInApp.Services.Proben;
using GALTEBEX.CheckInApp.ViewModels.Dialog;
using CommunityToolkit.Maui.Alerts;
using System.Text.RegularExpressions;
using GALTEBEX.CheckInApp.Extensions.Helpers;
using GALTEBEX.CheckInApp.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using GALTEBEX.CheckInApp.Services.Bilder;
using GALTEBEX.CheckInApp.Services.Kamera;
using GALTEBEX.CheckInApp.Services.EtikettenDrucker;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;


namespace GALTEBEX.CheckInApp.ViewModels.ProbenDetail
{
    [QueryProperty(nameof(BasisProbe), "ObservableProbe")]
    public partial class ProbenDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled by Shell from the "ObservableProbe" query parameter. It is only read in
        /// NavigatedToAsync, and only while ursprunglicheProbe is still null.
        /// </summary>
        [ObservableProperty]
        private ObservableProbe basisProbe;

        [ObservableProperty]
        private object wert;

        [ObservableProperty]
        private string feld;

        private readonly INavigationService _navigationService;
        private readonly PopupService _popupService;
        private readonly IProbenService _probenService;
        private readonly IBilderService _bilderService;
        private readonly IKameraService _kameraService;
        private readonly INetzwerkVerbindungService _netzwerkService;
        private readonly IEtikettenDrucker _etikettenDrucker;

        /// <summary>
        /// These field wrappers stay null until InitialisiereProbe runs. Each one reads and writes
        /// temporaereProbe, not the incoming object.
        /// </summary>
        [ObservableProperty]
        private ProbenStringEigenschaft beschreibung;

        [ObservableProperty]
        private ProbenStringEigenschaft eigenschaften1;

        [ObservableProperty]
        private ProbenStringEigenschaft eigenschaften2;

        [ObservableProperty]
        private ProbenStringEigenschaft eigenschaften3;

        [ObservableProperty]
        private ProbenStringEigenschaft eigenschaften4;

        [ObservableProperty]
        private ProbenStringEigenschaft eigenschaften5;

        [ObservableProperty]
        private ProbenStringEigenschaft lieferant;

        [ObservableProperty]
        private ProbenZeitEigenschaft zeitpunktProbenziehung;

        [ObservableProperty]
        private ProbenStringEigenschaft temperatur;

        [ObservableProperty]
        private ProbenStringEigenschaft ortDerProbenziehung;

        [ObservableProperty]
        private ProbenStringEigenschaft alternativerOrtDerProbenziehung;

        [ObservableProperty]
        private ProbenStringEigenschaft probenHinweisExtern;

        [ObservableProperty]
        private ProbenStringEigenschaft probenpreisBemerkung;

        [ObservableProperty]
        private ProbenNumericEigenschaft mischprobe;

        [ObservableProperty]
        private ProbenNumericEigenschaft mischprobeMusterAnzahl;

        [ObservableProperty]
        private ProbenDatumEigenschaft herstellungsdatum;

        [ObservableProperty]
        private ProbenStringEigenschaft mHD;

        [ObservableProperty]
        private ProbenDatumEigenschaft lieferdatum;

        [ObservableProperty]
        private ProbenDatumEigenschaft datumProbenziehung;

        /// <summary>
        /// Set just before deletion so that PruefeObUnveraendert reports "unchanged" and the back
        /// navigation after deleting shows no unsaved-changes prompt. It is reset if deletion
        /// fails.
        /// </summary>
        private bool geloescht;

        /// <summary>
        /// Working copy that the user edits. The incoming object is left alone until a successful
        /// save.
        /// </summary>
        private Probe temporaereProbe;
        /// <summary>
        /// The object that was passed in. It is compared against temporaereProbe to detect changes,
        /// and being non-null marks the page as already initialised.
        /// </summary>
        private ObservableProbe ursprunglicheProbe;

        /// <summary>
        /// Deletion is only allowed on the first tab, so every tab change re-evaluates
        /// LoescheProbeCommand.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(LoescheProbeCommand))]
        private int tabIndex;
        [ObservableProperty]
        private string titel = "";

        /// <summary>
        /// Written only through the callback handed to SharpnadoTabWidthHelper in the constructor.
        /// </summary>
        [ObservableProperty]
        private double _tabWidth;

        /// <summary>
        /// Stays empty until LadeBilderAsync runs. An empty collection is what triggers a load from
        /// the service.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ObservableBild> bilder = [];

        public ProbenDetailViewModel(IProbenService probenService, IBilderService bilderService, IKameraService kameraService, INavigationService navigationService, INetzwerkVerbindungService netzwerkVerbindungService, PopupService popupService, IEtikettenDrucker etikettenDrucker) : base(netzwerkVerbindungService)
        {
            _probenService = probenService;
            _navigationService = navigationService;
            _popupService = popupService;
            _bilderService = bilderService;
            _kameraService = kameraService;
            _netzwerkService = netzwerkVerbindungService;
            _etikettenDrucker = etikettenDrucker;
            geloescht = false;


            // The helper instance is not stored, so TabWidth changes only through the callback
            // passed in.
            _ = new SharpnadoTabWidthHelper(2, value => TabWidth = value);
        }

        private async Task InitialisiereProbe(ObservableProbe oProbe)
        {
            // Keeps the original so that later comparison and write-back have a reference, before
            // the working copy is made from its Probe.
            ursprunglicheProbe = oProbe;
            var probenItem = oProbe.ErhalteProbe();

            temporaereProbe = new Probe(probenItem);

            // Wenn HoleVorlageAusProbeAsync funktioniert, dann soll die Vorlage aktualisiert werden
            Vorlage vorlage = await _probenService.HoleVorlageAusProbeAsync(probenItem) ?? new Vorlage();

            // The title uses the sample number, for example "Probe 1234", and is passed on to the
            // template view.
            Titel = $"Probe {probenItem.ProbenNr}";
            // Label overrides come from the service. erhalteLabelName falls back to the given
            // default or to the property name.
            var probenEigenschaftsLabelMap = await _probenService.HoleEigenschaftsbezeichnungenAsync();
            TabIndex = 0;
            // Description is the only field here with a regex. "^.+$" needs at least one
            // character, so alleEingabenOK rejects an empty or null description.
            Beschreibung = new(temporaereProbe, nameof(Probe.Bezeichnung), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Bezeichnung)), vorlage.Bezeichnung, "^.+$", 80);
            Eigenschaften1 = new(temporaereProbe, nameof(Probe.Eigenschaften1), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Eigenschaften1), "Eigenschaften 1"), vorlage.Eigenschaften1, null, 60);
            Eigenschaften2 = new(temporaereProbe, nameof(Probe.Eigenschaften2), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Eigenschaften2), "Eigenschaften 2"), vorlage.Eigenschaften2, null, 60);
            Eigenschaften3 = new(temporaereProbe, nameof(Probe.Eigenschaften3), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Eigenschaften3), "Eigenschaften 3"), vorlage.Eigenschaften3, null, 60);
            Eigenschaften4 = new(temporaereProbe, nameof(Probe.Eigenschaften4), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Eigenschaften4), "Eigenschaften 4"), vorlage.Eigenschaften4, null, 60);
            Eigenschaften5 = new(temporaereProbe, nameof(Probe.Eigenschaften5), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Eigenschaften5), "Eigenschaften 5"), vorlage.Eigenschaften5, null, 60);
            Lieferant = new(temporaereProbe, nameof(Probe.Lieferant), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Lieferant)), vorlage.Lieferant, null, 50);
            ZeitpunktProbenziehung = new(temporaereProbe, nameof(Probe.ZeitpunktProbenziehung), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.ZeitpunktProbenziehung), "Zeitpunkt Probenziehung"), vorlage.ZeitpunktProbenziehung, null);
            Temperatur = new(temporaereProbe, nameof(Probe.Temperatur), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Temperatur)), vorlage.Temperatur, null, 10);
            AlternativerOrtDerProbenziehung = new(temporaereProbe, nameof(Probe.AlternativerOrtDerProbenziehung), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.AlternativerOrtDerProbenziehung), "Alternativer Ort der Probenziehung"), vorlage.AlternativerOrtDerProbenziehung, null, 9999);
            // The OrtDerProbenziehung wrapper is bound to Probe.Stelle and uses the Stelle
            // template value, so its data lives under that property name.
            OrtDerProbenziehung = new(temporaereProbe, nameof(Probe.Stelle), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Stelle), "Stelle"), vorlage.Stelle, null, 30);
            ProbenHinweisExtern = new(temporaereProbe, nameof(Probe.ProbenHinweisExtern), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.ProbenHinweisExtern), "Hinweis/Prüfplan"), vorlage.ProbenHinweisExtern, null, 9999);
            ProbenpreisBemerkung = new(temporaereProbe, nameof(Probe.ProbenpreisBemerkung), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.ProbenpreisBemerkung), "Bestellnummer/Kostenstelle (wird auf der Rechnung mit angezeigt)"), vorlage.ProbenpreisBemerkung, null, 200);
            MHD = new(temporaereProbe, nameof(Probe.MHD), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.MHD)), vorlage.MHD, null, 20);
            // The date wrappers get no template value and no regex, and alleEingabenOK does not
            // check them.
            Herstellungsdatum = new(temporaereProbe, nameof(Probe.Herstellungsdatum), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Herstellungsdatum)));
            Lieferdatum = new(temporaereProbe, nameof(Probe.Lieferdatum), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.Lieferdatum)));
            DatumProbenziehung = new(temporaereProbe, nameof(Probe.DatumProbenziehung), erhalteLabelName(probenEigenschaftsLabelMap, nameof(Probe.DatumProbenziehung), "Datum Probenziehung"));
        }

        [SuppressMessage("Trimming", "IL2026:Members annotated with \'RequiresUnreferencedCodeAttribute\' require dynamic access otherwise can break functionality when trimming application code", Justification = "<Pending>")]
        public async override Task NavigatedToAsync(NavigatedToEventArgs e)
        {
            // Initialising only when ursprunglicheProbe is null means a later call, such as after
            // returning from the template view, does not rebuild the working copy and throw away
            // edits.
            if (BasisProbe != null && ursprunglicheProbe == null)
            {
                await InitialisiereProbe(BasisProbe);
            }

            // This is reached when no sample came in through the query. An alert is shown and the
            // page navigates back instead of running without data.
            if (ursprunglicheProbe == null)
            {
                await Application.Current.MainPage.DisplayAlert("Achtung!", "Die Probe konnte nicht geladen werden", "Ok");
                await _navigationService.NavigateToAsync("..");
                return;
            }
            // Subscribed here and removed again in NavigatedFromAsync, so the handler only watches
            // navigation away from this page.
            Shell.Current.Navigating += OnNavigating;
        }

        /// <summary>
        /// The map value wins when the key exists. For example, if the map lacks "Temperatur" and
        /// no default is given, "Temperatur" itself is returned. If the map lacks "Eigenschaften1",
        /// the default "Eigenschaften 1" is returned.
        /// </summary>
        private string erhalteLabelName(Dictionary<string, string> map, string label, string defaultName = null)
        {
            if (map.ContainsKey(label))
            {
                return map[label];
            }
            else
            {
                return defaultName ?? label;
            }
        }

        /// <summary>
        /// Only the string wrappers are checked. ZeitpunktProbenziehung and the date fields are not
        /// in the array. A null Regex means the field has no constraint.
        /// </summary>
        private bool alleEingabenOK()
        {
            var arr = new IProbenEigenschaft[] { Beschreibung, Eigenschaften1, Eigenschaften2, Eigenschaften3, Eigenschaften4, Eigenschaften5, Lieferant, Temperatur, AlternativerOrtDerProbenziehung, OrtDerProbenziehung, ProbenHinweisExtern, ProbenpreisBemerkung, MHD };

            foreach (var element in arr)
            {
                // A null value is matched as "", so a required field with no value fails.
                if (element.Regex != null && !Regex.IsMatch(element.Wert ?? "", element.Regex))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the original's Probe with the working copy through DeepCompare. Any image whose
        /// on-screen selection differs from its Senden flag counts as a change even if the fields
        /// match. After a deletion the check always reports "unchanged".
        /// </summary>
        public bool PruefeObUnveraendert()
        {
            if (geloescht) return true;

            var unveraendert = DeepCompare.vergleiche(ursprunglicheProbe.ErhalteProbe(), temporaereProbe);

            if (Bilder.Count != 0)
            {
                foreach (ObservableBild ob in Bilder)
                {
                    if (ob.InUISelected != ob.Senden) return false;
                }
            }
            return unveraendert;
        }

        /// <summary>
        /// Only targets containing ".", meaning back navigation, are intercepted, and only when
        /// something changed. Moves to other pages, such as the template view, go through without a
        /// prompt.
        /// </summary>
        private async void OnNavigating(object sender, ShellNavigatingEventArgs args)
        {
            var zielSeite = args.Target.Location.OriginalString;
            if (PruefeObUnveraendert() || !zielSeite.Contains("..")) return;

            // The deferral makes Shell wait for the popup's answer before it decides on the
            // navigation.
            var deferral = args.GetDeferral();

            var vm = new DialogViewModel(_netzwerkService, "Achtung", "Es gibt ungespeicherte Änderungen.", "Abbrechen", "Zurück zur Übersicht");
            // A false result from the dialog cancels the navigation, so the user stays on the page
            // with their edits.
            if (!(bool)await _popupService.ShowPopupAsync(vm))
            {
                // Navigation abbrechen
                args.Cancel();

            }
            // Must run in both branches, otherwise the navigation would be left pending.
            deferral.Complete();
        }

        public async override Task NavigatedFromAsync(NavigatedFromEventArgs e)
        {
            Shell.Current.Navigating -= OnNavigating;
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task SpeichereProbeAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    // With invalid input an alert is shown and nothing is saved or navigated.
                    if (!alleEingabenOK())
                    {
                        await Application.Current.MainPage.DisplayAlert("Achtung!", "Einige Eingaben sind ungültig", "Ok");
                    }
                    else
                    {
                        // Order: save the sample, then sync and send the images whose selection
                        // changed, then copy the values into the original, then go back. Because
                        // the write-back and the image sync happen first, the change check during
                        // the back navigation compares against the saved state.
                        await _probenService.SpeichereProbeAsync(temporaereProbe);
                        foreach (ObservableBild ob in Bilder)
                        {
                            // Only images whose selection differs from Senden are sent to the
                            // service.
                            if (ob.Senden != ob.InUISelected)
                            {
                                ob.Senden = ob.InUISelected;
                                await _bilderService.AktualisiereProbenBild(ob.ErhalteBild());
                            }
                        }
                        ursprunglicheProbe.UebernehmeWerte(temporaereProbe);
                        await _navigationService.NavigateToAsync("..");
                    }
                }
                catch
                {
                    // Any exception in the save sequence ends here with a toast, and the page
                    // stays open. Steps that ran before the exception are not undone.
                    await Toast.Make("Die Probe konnte nicht gespeichert werden", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        private bool ProbeIstLoeschbar()
        {
            // Combines the base class check with the first-tab rule. LoescheProbeCommand is
            // notified through TabIndex and ChangeCanExecuteCommands.
            return CanExecute() && TabIndex == 0;
        }

        [RelayCommand(CanExecute = nameof(ProbeIstLoeschbar))]
        public async Task LoescheProbeAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                var vm = new DialogViewModel(_netzwerkService, "Probe löschen", "Soll die Probe gelöscht werden?", "Abbrechen", "OK");
                // If the dialog returns false, nothing is changed.
                if (!(bool)await _popupService.ShowPopupAsync(vm)) return;
                // Set before the service call so that the navigation on success is not stopped by
                // the unsaved-changes prompt.
                geloescht = true;
                try
                {
                    await _probenService.LoescheProbeAsync(ursprunglicheProbe.ErhalteProbe());
                    // Goes back with geloescht set to the sample number in the query, telling the
                    // previous page which sample was removed.
                    await _navigationService.NavigateToAsync($"..?geloescht={ursprunglicheProbe.ProbenNr}");
                }
                catch
                {
                    // Reset so that the change check works normally again after a failed deletion.
                    geloescht = false;
                    await Toast.Make("Die Probe konnte nicht gelöscht werden", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task OeffneVorlagenAsync(ProbenStringEigenschaft eingabeFeld)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    // Images are loaded first so that the template view gets the same, filled
                    // Bilder collection instance.
                    await LadeBilderAsync();
                    // The template view receives the field under "stringEingabeFeld". The time and
                    // date variants below use their own keys, so the target can tell which kind of
                    // field came in.
                    IDictionary<string, object> dict = new Dictionary<string, object> { { "stringEingabeFeld", eingabeFeld }, { "titel", Titel }, { "probenBilder", Bilder }, { "probenNr", temporaereProbe.ProbenNr } };
                    await Shell.Current.GoToAsync("/ProbenDetailVorlagenView", true, dict);
                }
                catch
                {
                    await Toast.Make("Es gab ein Problem.", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task OeffneZeitVorlagenAsync(ProbenZeitEigenschaft eingabeFeld)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    await LadeBilderAsync();
                    IDictionary<string, object> dict = new Dictionary<string, object> { { "zeitEingabeFeld", eingabeFeld }, { "titel", Titel }, { "probenBilder", Bilder }, { "probenNr", temporaereProbe.ProbenNr } };
                    await Shell.Current.GoToAsync("/ProbenDetailVorlagenView", true, dict);
                }
                catch
                {
                    await Toast.Make("Es gab ein Problem.", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task OeffneDatumVorlagenAsync(ProbenDatumEigenschaft eingabeFeld)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    await LadeBilderAsync();
                    IDictionary<string, object> dict = new Dictionary<string, object> { { "datumEingabeFeld", eingabeFeld }, { "titel", Titel }, { "probenBilder", Bilder }, { "probenNr", temporaereProbe.ProbenNr } };
                    // Unlike the string and time variants, this navigation runs with animation
                    // turned off.
                    await Shell.Current.GoToAsync("/ProbenDetailVorlagenView", false, dict);
                }
                catch
                {
                    await Toast.Make("Es gab ein Problem.", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }


        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task BarcodeDruckenAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // When the printer is not connected, one connection attempt is made while a
                // loading popup shows. The using block closes the popup.
                if (!_etikettenDrucker.Verbunden)
                {
                    using (Shell.Current.ShowLadeanzeigePopup("Etikettendruckerverbindung herstellen..."))
                    {
                        await _etikettenDrucker.VerbindenAsync();
                        if (!_etikettenDrucker.Verbunden)
                        {
                            // If the connection still fails, the printer setup page opens and no
                            // label is printed.
                            await _navigationService.NavigateToAsync("EtikettenDruckerBluetoothMacAdressePage");
                            return;
                        }
                    }
                }
                await _etikettenDrucker.ProbennummerBarcodeEtikettDruckenAsync(temporaereProbe.ProbenNr);
            });
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task ToggleInUISelectedAsync(ObservableBild bild)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // Only the on-screen selection changes here. It reaches the service when the
                // sample is saved, and until then it counts as an unsaved change.
                bild.InUISelected = !bild.InUISelected;
            });
        }

        [RelayCommand]
        public async Task LadeBilderAsync()
        {
            // Loads only while the collection is empty, so repeated calls do nothing. If every
            // image is deleted, the next call asks the service again.
            if (Bilder.Count == 0)
            {
                Bilder = await _bilderService.ErhalteObservableProbenBilderAsync(ursprunglicheProbe.ProbenNr);
            }
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task LadeFotoOCRAsync(ObservableBild bild)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // The OCR call's result is not used here.
                await _bilderService.HoleBildOCRAsync(bild.ErhalteBild());
            });
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task FotoAufnehmenAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    string jpgFoto = await _kameraService.FotoAufnehmenAsync();
                    // An empty result from the camera adds no image. Exceptions, whether from the
                    // camera or from saving, show their message as a toast.
                    if (jpgFoto.Length > 0)
                    {
                        Bilder.Add(new ObservableBild(await _bilderService.SpeichereProbenBildAsync(ursprunglicheProbe.ProbenNr, jpgFoto)));
                    }
                }
                catch (Exception e)
                {
                    await Toast.Make(e.Message, CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task FotoLoeschenAsync(ObservableBild bild)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                var vm = new DialogViewModel(_netzwerkService, "Bild löschen", "Sollen das ausgewählte Bild gelöscht werden?", "Abbrechen", "OK");
                // If the dialog returns false, the image is kept.
                if (!(bool)await _popupService.ShowPopupAsync(vm)) return;
                try
                {
                    await _bilderService.LoescheProbenBild(bild.ErhalteBild());
                    // The Source is cleared before the image is removed from the collection, after
                    // the service has deleted it. If the service call fails, the image stays in
                    // the list.
                    bild.Source = null;
                    Bilder.Remove(bild);
                }
                catch
                {
                    await Toast.Make("Es gab einen Fehler.", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
                }
            });
        }

        /// <summary>
        /// See https://learn.microsoft.com/en-us/dotnet/communitytoolkit/mvvm/observablepropertyattribute
        /// Ensures that the LoescheProbeCommand is also notified on a change of CanExecute
        /// </summary>
        protected override void ChangeCanExecuteCommands(CanExecuteChangedArgs args)
        {
            base.ChangeCanExecuteCommands(args);

            LoescheProbeCommand.NotifyCanExecuteChanged();
        }
    }

}
