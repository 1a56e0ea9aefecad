using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;

namespace GALTEBEX.CheckInApp.ViewModels.Konfiguration
{
    /// <summary>
    /// Das ViewModel vom KonfigurationKennwortView.
    /// </summary>
    public partial class KonfigurationKennwortViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;


        #region Properties

        /// <summary>
        /// Die Version der Anwendung.
        /// </summary>
        [ObservableProperty]
        private string versionsNummer = AppInfo.Current.VersionString;

        /// <summary>
        /// Der Text im Fehlerfeld.
        /// </summary>
        [ObservableProperty]
        private string? fehler;

        /// <summary>
        /// Das Kennwort fuer die Konfigurationseinstellungen.
        /// </summary>
        [ObservableProperty]
        private string kennwort = "";
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="navigationService">Der <see cref="INavigationService"/>, verwendet von diesem Ansichtsmodell.</param>
        /// <param name="netzwerkVerbindungService">Der NetzwerkVerbindungService.</param>
        public KonfigurationKennwortViewModel(INavigationService navigationService, INetzwerkVerbindungService netzwerkVerbindungService) : base(netzwerkVerbindungService)
        {
            _navigationService = navigationService;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Die Funktion um zur Einstellungsseite zu navigieren.
        /// </summary>
        /// <returns>Ein <see cref="Task"/> der den asynchronen Vorgang repräsentiert.</returns>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task WeiterAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // Ordinal, case-sensitive comparison. On a mismatch the page stays open with an
                // error.
                if (Kennwort == Konstanten.KonfigurationPasswort)
                {
                    await _navigationService.NavigateToAsync("//Anmeldung/Konfiguration/Verwaltung", null);
                }
                else
                {
                    // Fehler is never reset in this class, so an earlier message stays set after a
                    // later successful attempt.
                    Fehler = "Ungültiges Kennwort.";
                }
            });
        }

        /// <summary>
        /// Die Funktion um zur Login-Seite zu navigieren.
        /// </summary>
        /// <returns>Ein <see cref="Task"/> der den asynchronen Vorgang repräsentiert.</returns>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task ZurueckAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // Relative route, one step back from this page.
                await _navigationService.NavigateToAsync("..", null);
            });
        }
        #endregion
    }
}
