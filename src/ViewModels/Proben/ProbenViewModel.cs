/*
 * Backs a screen with two lists of samples: unsent ones, which can be created, selected and sent,
 * and sent ones, which can be selected and removed from the display. Both lists are loaded on the
 * first navigation, and a flag kept by _anmeldungService stops later navigations from loading them
 * again. Each list has a selection mode string (KEINE, TEILE or ALLE) that is recomputed from the
 * items' InUISelected and IsEnabled flags after every checkbox or select-all click. The main
 * button creates a new sample when nothing is selected and otherwise sends the selected ones,
 * moving each sample the service accepts from the unsent list to the sent list. Commands run their
 * bodies through AusfuehrenMitBusyFlagAsync, and the delete command for sent samples is
 * re-evaluated whenever its selection mode or the base command state changes.
 */
#nullable enable
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Pages.Proben;
using GALTEBEX.CheckInApp.Pages.ProbenDetail;
using GALTEBEX.CheckInApp.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using GALTEBEX.CheckInApp.Services.Proben;
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Views;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls.PlatformConfiguration;
using GALTEBEX.CheckInApp.Services.PopUp;
using GALTEBEX.CheckInApp.ViewModels.Dialog;
using GALTEBEX.CheckInApp.Pages.Dialog;
using GALTEBEX.CheckInApp.ViewModels.Proben;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Extensions;

namespace GALTEBEX.CheckInApp.ViewModels.Proben;

public partial class ProbenViewModel : ViewModelBase
{
    /// <summary>
    /// Services are injected once in the constructor and only read afterwards; the concrete
    /// PopupService shows the view-model based dialogs.
    /// </summary>
    private readonly INetzwerkVerbindungService _netzwerkVerbindungService;
        private readonly IProbenService _probenService;
        private readonly INavigationService _navigationService;
        private readonly IAnmeldungService _anmeldungService;
        private readonly PopupService _popupService;
        [ObservableProperty] private int tabIndex;



        public ProbenViewModel(PopupService popupService, IProbenService service, INavigationService navigationService, IAnmeldungService anmeldungService, INetzwerkVerbindungService netzwerkVerbindungService) : base(netzwerkVerbindungService)
        {
            _netzwerkVerbindungService = netzwerkVerbindungService;
            _probenService = service;
            _navigationService = navigationService;


            _popupService = popupService;
            _anmeldungService = anmeldungService;



            // The helper is built for 2 tabs and not kept in a field; it reports widths through
            // the callback, which writes them into TabWidth for the view to bind.
            _ = new SharpnadoTabWidthHelper(2, value => { TabWidth = value; });




        }
        /// <summary>
        /// Loads both lists only while the service flag is unset, and sets the flag only after both
        /// loads have succeeded.
        /// </summary>
        public override async Task NavigatedToAsync(NavigatedToEventArgs e)
        {
            // wegen dem NavigatedToAsync wird das immer wieder aufgerufen.
            if (_anmeldungService.ProbenInitialisiert())
            {
                return;// nichts machen
            }
            try
            {
                // Assigning the properties replaces the collections, so views bound to
                // UngesendeteProben and GesendeteProben get a change notification for the new
                // instances.
                UngesendeteProben = await _probenService.HoleObservableUngesendeteProbenAsync();
                GesendeteProben = await _probenService.HoleObservableGesendeteProbenAsync();
                _anmeldungService.ProbenInitialisiert(true);
            }
            catch
            {
                // A failed load is only shown as a short toast; the lists keep whatever they held
                // before.
                await Toast.Make("Die Proben konnten nicht geladen werden.", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                // The flag stays unset on failure, so the next navigation loads the lists again.
            }
        }


        [ObservableProperty] private ObservableCollection<ObservableProbe> ungesendeteProben = new ObservableCollection<ObservableProbe>();
        [ObservableProperty] private ObservableCollection<ObservableProbe> gesendeteProben = new ObservableCollection<ObservableProbe>();
        /// <summary>
        /// Holds one of the three ProbenCheckboxKonstanten values; it is rewritten by
        /// checkUngesendetToSetSelectionMode and reset to KEINE after sending.
        /// </summary>
        [ObservableProperty] private string ungesendeteSelectionMode = ProbenCheckboxKonstanten.KEINE;// KEINE, TEILE, ALLE
        

        /// <summary>
        /// One button serves two purposes: with no unsent sample selected it creates a new sample,
        /// otherwise it opens the send dialog for the selected ones.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task ProbenButtonGeklicktAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                if (UngesendeteSelectionMode == ProbenCheckboxKonstanten.KEINE)
                {
                    await NeueProbeAsync();
                }
                else
                {
                    await ProbenSendenAsync();
                }
            });
        }
        /// <summary>
        /// Creates a sample, saves it through the service, appends it to the unsent list and opens
        /// its detail page.
        /// </summary>
        private async Task NeueProbeAsync()
        {
            try
            {
                var anzahlVerfuegbareProben = await _probenService.GetAnzahlVerbleibendeProbennummernAsync();
                // With no reserved sample number left, a dialog asks the user to synchronise and
                // no sample is created.
                if (anzahlVerfuegbareProben == 0)
                {
                    DialogViewModel dialogViewModel = new DialogViewModel(_netzwerkVerbindungService, "Keine Probennummer verfügbar", "Es ist keine reservierte Probennummer mehr frei. Synchronisere, um neue zu erhalten.", "", "Zurück");
                    await _popupService.ShowPopupAsync<DialogViewModel>(dialogViewModel);
                    return;
                }
                Probe? probe = null;
                // When templates exist, a popup lets the user choose one; a null result from it,
                // for example on cancel, skips saving and navigation.
                if (await _probenService.HatVorlagenAsync())// es wurden Proben Templates zur verfügung gestellt
                {
                    NeueProbeViewModel neueProbeViewModel = new NeueProbeViewModel(_probenService, _netzwerkVerbindungService);

                    probe = (Probe?)await _popupService.ShowPopupAsync<NeueProbeViewModel>(neueProbeViewModel);
    
                }
                else
                {
                    // Without templates an empty Probe is saved and filled in later on the detail
                    // page.
                    probe = new Data.DataTransferObjects.Probe();
                }
                if (probe != null)
                {
                    // The service returns the stored sample, and that result, not the input, is
                    // wrapped for the list so the new entry carries what the service assigned.
                    var neueGesamteProbe = await _probenService.SpeichereProbeAsync(probe);
                    var neueProbe = new ObservableProbe(neueGesamteProbe);


                    UngesendeteProben.Add(neueProbe);
                    await NavigiereZuProbenDetailAsync(neueProbe);
                }
            }
            catch
            {
                await Toast.Make("Die Proben konnte nicht erstellt werden.", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            }

        }




        /// <summary>
        /// Asks whether the selected samples are sent as released or as saved; the popup returns
        /// one of the ProbeSendenPopup constants or null.
        /// </summary>
        private async Task ProbenSendenAsync()
        {
            try
            {
                // The popup is resolved from the app's service container and shown on
                // Shell.Current instead of going through _popupService.
                var popup = Services.Helper.Services.GetRequiredService<ProbeSendenPopup>();
                var message = (string?)await Shell.Current.ShowPopupAsync(popup);
                // A null result, as on dismissal, sends nothing; any string other than the two
                // constants is ignored as well.
                if (message == null) { return; }
                if (message == ProbeSendenPopup.FREIGEGEBEN)
                {
                    await ProbenAbsendenAlsFreigegebenAsync();
                }
                else if (message == ProbeSendenPopup.GESPEICHERT)
                {
                    await ProbenAbsendenAlsGespeichertAsync();
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Achtung!", ex.Message, "Ok");
                return;
            }
        }
        /// <summary>
        /// Sends each selected unsent sample as released while a loading popup is shown, which the
        /// using block closes when the loop ends or fails.
        /// </summary>
        private async Task ProbenAbsendenAlsFreigegebenAsync()
        {
            using (Shell.Current.ShowLadeanzeigePopup())
            {
                try
                {
                    // Erstelle eine Kopie der Liste, um eine InvalidOperationException zu vermeinden
                    var observableProben = UngesendeteProben.ToList();
                    foreach (var observableProbe in observableProben)
                    {
                        if (observableProbe.InUISelected)
                        {


                            var probe = observableProbe.ErhalteProbe();
                            probe = await _probenService.ProbeAbsendenAlsFreigegebenAsync(probe);
                            // Only a sample that comes back from the service with freigegeben set
                            // to true moves to the sent list; any other result leaves it in the
                            // unsent list.
                            if (probe.freigegeben == true)
                            {

                                var newProbe = new ObservableProbe(probe);
                                GesendeteProben.Add(newProbe);
                                UngesendeteProben.Remove(observableProbe);
                            }
                        }
                    }
                    // If a send throws, this reset is skipped: samples handled before the error
                    // have already moved, while the rest stay in the unsent list unchanged.
                    UngesendeteSelectionMode = ProbenCheckboxKonstanten.KEINE;
                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("Achtung!", ex.Message, "Ok");
                    return;
                }
            }
        }
        /// <summary>
        /// Works like ProbenAbsendenAlsFreigegebenAsync, but calls the saving variant of the
        /// service, moves a sample only when gesendet comes back true, and shows a fixed message
        /// instead of the exception text.
        /// </summary>
        private async Task ProbenAbsendenAlsGespeichertAsync()
        {
            using (Shell.Current.ShowLadeanzeigePopup())
            {
                try
                {
                    // Erstelle eine Kopie der Liste, um eine InvalidOperationException zu vermeinden
                    var observableProben = UngesendeteProben.ToList();

                    foreach (var observableProbe in observableProben)
                    {


                        if (observableProbe.InUISelected)
                        {

                            var probe = observableProbe.ErhalteProbe();
                            probe = await _probenService.ProbeAbsendenAlsGespeichertAsync(probe);
                            if (probe.gesendet == true)
                            {

                                var newProbe = new ObservableProbe(probe);
                                GesendeteProben.Add(newProbe);
                                UngesendeteProben.Remove(observableProbe);
                            }
                        }
                    }
                    UngesendeteSelectionMode = ProbenCheckboxKonstanten.KEINE;
                }
                catch 
                {
                    await Application.Current.MainPage.DisplayAlert("Achtung!", "Die Probe konnte nicht gespeichert werden", "Ok");
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the unsent sample whose number matches probenNr; any input that is not all
        /// digits reloads the whole unsent list from the service instead.
        /// </summary>
        public async Task EntferneProbeAusListeAsync(string probenNr)
        {
            int id = -1;
            if (Regex.IsMatch(probenNr, @"^[0-9]+$"))
            {
                // The regex admits only digits, but a string too large for int makes TryParse fail
                // and set id to 0, so the loop then looks for ProbenNr 0.
                int.TryParse(probenNr, out id);
            }

            // Example: "42" gives id 42 and removes the first item with ProbenNr 42; "A-7" leaves
            // id at -1 and takes the reload branch.
            if (id > -1) // geht nur wenn es eine Zahl ist
            {
                int index = 0;
                foreach (var obsProbe in UngesendeteProben)
                {
                    if (obsProbe.ProbenNr == id)
                    {
                        // Leave the loop right after removing, because continuing the foreach over
                        // the changed collection would throw.
                        UngesendeteProben.RemoveAt(index);
                        break;
                    }
                    index++;
                }

            }
            else
            {
                UngesendeteProben = await _probenService.HoleObservableUngesendeteProbenAsync();
            }
            // A removed or reloaded item can change which items are selected, so the mode is
            // recomputed unless it was already KEINE.
            if (UngesendeteSelectionMode != ProbenCheckboxKonstanten.KEINE)
            {
                checkUngesendetToSetSelectionMode();
            }
        }
        /// <summary>
        /// Hands the sample instance to ProbenDetailView as a Shell navigation parameter named
        /// ObservableProbe, without a page animation.
        /// </summary>
        private async Task NavigiereZuProbenDetailAsync(ObservableProbe probe)
        {
            Dictionary<string, object?> parameters = new Dictionary<string, object?>();
            parameters.Add("ObservableProbe", probe);
            await Shell.Current.GoToAsync($"/{nameof(ProbenDetailView)}", false, parameters);
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task GeheZuProbenDetailAsync(ObservableProbe probe)
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                await NavigiereZuProbenDetailAsync(probe);
            });
        }

        #region Selection

        /// <summary>
        /// Items with IsEnabled false are left unselected, so ALLE means every enabled item is
        /// selected.
        /// </summary>
        private void SelectAlleProben()
        {
            foreach (var probe in UngesendeteProben)
            {
                if (probe.IsEnabled == true)
                {
                    probe.InUISelected = true;
                }
            }
        }
        /// <summary>
        /// Unlike selecting, this clears every item, disabled ones included.
        /// </summary>
        private void UnselectAlleProben()
        {
            foreach (var probe in UngesendeteProben)
            {
                probe.InUISelected = false;
            }
        }

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task CheckboxWurdeGeklicktAsync(ObservableProbe probe)
        {

            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // A disabled sample ignores clicks, so its selection state cannot be toggled here.
                if (probe.IsEnabled == false) return;

                probe.InUISelected = !(probe.InUISelected);
                checkUngesendetToSetSelectionMode();

            });
        }

        /// <summary>
        /// From KEINE or TEILE every enabled item is selected, from ALLE all items are cleared; the
        /// mode is then recomputed from the items instead of being set directly.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task SelectClickedAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                switch (UngesendeteSelectionMode)
                {
                    case ProbenCheckboxKonstanten.KEINE:
                        SelectAlleProben();
                        break;
                    case ProbenCheckboxKonstanten.TEILE:
                        SelectAlleProben();
                        break;
                    case ProbenCheckboxKonstanten.ALLE:
                        UnselectAlleProben();
                        break;
                }
                checkUngesendetToSetSelectionMode();
            });

        }

        /// <summary>
        /// Walks the unsent list once: an enabled unselected item sets unselect, and a selected
        /// item gives ALLE unless an unselected one came before; any mix ends the walk as TEILE.
        /// </summary>
        private void checkUngesendetToSetSelectionMode()
        {
            var selectionMode = ProbenCheckboxKonstanten.KEINE;
            bool unselect = false;
            // Trace: [selected, enabled unselected] gives ALLE, then TEILE; [enabled unselected,
            // selected] gives TEILE; only unselected items or an empty list stay KEINE. Disabled
            // unselected items are skipped, while selected ones count whether enabled or not.
            foreach (var probe in UngesendeteProben)
            {
                if (!probe.InUISelected && probe.IsEnabled == true)
                {
                    if (selectionMode == ProbenCheckboxKonstanten.ALLE)
                    {
                        selectionMode = ProbenCheckboxKonstanten.TEILE;
                        break;
                    }
                    unselect = true;
                    continue;
                }
                if (probe.InUISelected)
                {
                    if (unselect)
                    {
                        selectionMode = ProbenCheckboxKonstanten.TEILE;
                        break;
                    }
                    else
                    {
                        selectionMode = ProbenCheckboxKonstanten.ALLE;
                        continue;
                    }
                }
            }
            UngesendeteSelectionMode = selectionMode;
        }

        #endregion

        #region Gesendete Proben
        /// <summary>
        /// Removes the selected sent samples from the app after a confirmation dialog; the button
        /// is only enabled while GesendeteLoeschenErlaubt returns true.
        /// </summary>
        [RelayCommand(CanExecute = nameof(GesendeteLoeschenErlaubt))]
        public async Task GesendeteProbenLoeschenAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                DialogViewModel dialogViewModel = new DialogViewModel(_netzwerkVerbindungService, "Proben entfernen", "Sollen die ausgewählten Proben aus der Anzeige in der App entfernt werden?", "Abbrechen", "OK");

                // The dialog result is cast straight to bool; choosing false ends the command
                // without changes.
                bool result = (bool)await _popupService.ShowPopupAsync<DialogViewModel>(dialogViewModel);

                if (result == false) return;

                // The selected items are collected first, so removing them from GesendeteProben
                // cannot disturb the iteration.
                List<ObservableProbe> probenZumEntfernen = new List<ObservableProbe>();
                foreach (var observableProbe in GesendeteProben.ToList())
                {
                    if (observableProbe.InUISelected)
                    {
                        probenZumEntfernen.Add(observableProbe); 
                    }
                }
                foreach (var observableProbe in probenZumEntfernen)
                {
                    try
                    {
                        // Each sample is deleted through the service before it leaves the list, so
                        // a failed delete keeps it visible.
                        await _probenService.LoescheProbeAsync(observableProbe.ErhalteProbe());
                        GesendeteProben.Remove(observableProbe);
                    }
                    catch
                    {
                        await Toast.Make($"Die Probe {observableProbe.ProbenNr} konnte nicht gelöscht werden", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                        // The first failure shows a toast and stops, leaving that sample and any
                        // later selected ones in the list.
                        break;
                    }
                }
                // Setting the mode to KEINE also disables the delete command through the
                // NotifyCanExecuteChangedFor attribute on the field.
                GesendeteSelectionMode = ProbenCheckboxKonstanten.KEINE;
            });
        }






        /// <summary>
        /// Deleting needs both the base CanExecute and at least one selected sent sample, which is
        /// the case whenever the mode is TEILE or ALLE.
        /// </summary>
        private bool GesendeteLoeschenErlaubt()
		{
			return (CanExecute() && GesendeteSelectionMode != ProbenCheckboxKonstanten.KEINE);
		}

        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task GesendeteProbenCheckboxWurdeGeklicktAsync(ObservableProbe probe)
        {

            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // As in the unsent list, disabled samples ignore clicks.
                if (probe.IsEnabled == false) return;
                probe.InUISelected = !(probe.InUISelected);
                checkGesendetToSetSelectionMode();
            });
        }

        /// <summary>
        /// Sent-list counterpart of SelectAlleProben: only enabled items are selected.
        /// </summary>
        private void GesendetSelectAlleProben()
        {
            foreach (var probe in GesendeteProben)
            {
                if (probe.IsEnabled == true)
                {
                    probe.InUISelected = true;
                }
            }
        }
        /// <summary>
        /// Clears the selection on every sent item, disabled ones included.
        /// </summary>
        private void GesendetUnselectAlleProben()
        {
            foreach (var probe in GesendeteProben)
            {
                probe.InUISelected = false;
            }
        }

        /// <summary>
        /// Same cycle as SelectClickedAsync, applied to the sent list and its mode.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task SelectGesendeteClickedAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                switch (GesendeteSelectionMode)
                {
                    case ProbenCheckboxKonstanten.KEINE:
                        GesendetSelectAlleProben();
                        break;
                    case ProbenCheckboxKonstanten.TEILE:
                        GesendetSelectAlleProben();
                        break;
                    case ProbenCheckboxKonstanten.ALLE:
                        GesendetUnselectAlleProben();
                        break;
                }
                checkGesendetToSetSelectionMode();
            });
        }

        /// <summary>
        /// Same rules as checkUngesendetToSetSelectionMode, applied to GesendeteProben; the result
        /// also decides whether the delete command is enabled.
        /// </summary>
        private void checkGesendetToSetSelectionMode()
        {
            var selectionMode = ProbenCheckboxKonstanten.KEINE;
            bool unselect = false;
            foreach (var probe in GesendeteProben)
            {
                if (!probe.InUISelected && probe.IsEnabled == true)
                {
                    if (selectionMode == ProbenCheckboxKonstanten.ALLE)
                    {
                        selectionMode = ProbenCheckboxKonstanten.TEILE;
                        break;
                    }
                    unselect = true;
                    continue;
                }
                if (probe.InUISelected)
                {
                    if (unselect)
                    {
                        selectionMode = ProbenCheckboxKonstanten.TEILE;
                        break;
                    }
                    else
                    {
                        selectionMode = ProbenCheckboxKonstanten.ALLE;
                        continue;
                    }
                }
            }
            GesendeteSelectionMode = selectionMode;
        }
        #endregion
        /// <summary>
        /// Every change of this mode re-evaluates GesendeteProbenLoeschenCommand, so the delete
        /// button follows the selection.
        /// </summary>
        [ObservableProperty] 
        [NotifyCanExecuteChangedFor(nameof(GesendeteProbenLoeschenCommand))]
        private string gesendeteSelectionMode = ProbenCheckboxKonstanten.KEINE;// KEINE, TEILE, ALLE

        /// <summary>
        /// Set through the callback passed to the tab width helper in the constructor.
        /// </summary>
        [ObservableProperty] private double _tabWidth;




        /// <summary>
        /// The base class refreshes its own commands; the delete command is added here because its
        /// CanExecute also depends on the state behind CanExecute.
        /// </summary>
        protected override void ChangeCanExecuteCommands(CanExecuteChangedArgs args)
        {
            base.ChangeCanExecuteCommands(args);
            GesendeteProbenLoeschenCommand.NotifyCanExecuteChanged();
        }
    }
