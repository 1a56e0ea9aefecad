using GALTEBEX.CheckInApp.Services.Konfigurationen;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Rest;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using System.Diagnostics.CodeAnalysis;

namespace GALTEBEX.CheckInApp.ViewModels.Konfiguration
{
    /// <summary>
    /// Das ViewModel vom KonfigurationView.
    /// </summary>
    public partial class KonfigurationViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IKonfigurationenService _konfigurationenService;
        private readonly IRestService _restService;

        #region Konstruktoren

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="navigationService">Der NavigationService.</param>
        /// <param name="konfigurationenService">Der KonfigurationenService.</param>
        /// <param name="restService">Der RestService.</param>
        /// <param name="netzwerkVerbindungService">Der NetzwerkVerbindungService.</param>
        public KonfigurationViewModel(INavigationService navigationService,
                                        IKonfigurationenService konfigurationenService,
                                        IRestService restService,
                                        INetzwerkVerbindungService netzwerkVerbindungService) : base(netzwerkVerbindungService)
        {
            _navigationService = navigationService;
            _konfigurationenService = konfigurationenService;
            _restService = restService;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Die Version der Anwendung.
        /// </summary>
        [ObservableProperty]
        private string versionsNummer = AppInfo.Current.VersionString;

        /// <summary>
        /// Die Basis-URL.
        /// </summary>
        [ObservableProperty]
        [NotNull]
        private string? uRL = "";

        /// <summary>
        /// Die Standard-Basis-URL.
        /// </summary>
        [ObservableProperty]
        [NotNull]
        private string? basisUrl = Konstanten.RestUrl;

        /// <summary>
        /// Der Text im Fehlerfeld.
        /// </summary>
        [ObservableProperty]
        private string? fehler;

        #endregion

        #region Life-Cycle-Methoden

        /// <inheritdoc/>
        public override async Task NavigatedToAsync(NavigatedToEventArgs e)
        {
            // Runs on every visit, so unsaved edits in URL are replaced. If nothing is stored, the
            // default Konstanten.RestUrl is used, so the field starts non-empty.
            URL = await _konfigurationenService.GetWebserviceUrlAsync() ?? Konstanten.RestUrl;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Die Funktion um die Basis-URL zu testen..
        /// </summary>
        /// <returns>Ein <see cref="Task"/> der den asynchronen Vorgang repräsentiert.</returns>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task PingAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                try
                {
                    // Tests the address as currently typed, not the stored one, so an address can
                    // be checked before saving.
                    await _restService.PingAsync(URL);

                    await Toast.Make("Ping erfolgreich.").Show();
                }
                catch (Exception ex)
                {
                    await Toast.Make(ex.Message).Show();
                }
            });
        }

        /// <summary>
        /// Die Funktion um die Basis-URL zu speichern..
        /// </summary>
        /// <returns>Ein <see cref="Task"/> der den asynchronen Vorgang repräsentiert.</returns>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task SpeichernAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // Saved without validation or a prior ping, so an unreachable or empty address can
                // be stored.
                await _konfigurationenService.SetWebserviceUrlAsync(URL);

                await Toast.Make("Die Url wurde aktualisiert").Show();
            });
        }

        /// <summary>
        /// Die Funktion um zur Anmeldung-Seite zu navigieren.
        /// </summary>
        /// <returns>Ein <see cref="Task"/> der den asynchronen Vorgang repräsentiert.</returns>
        [RelayCommand(CanExecute = nameof(CanExecute))]
        public async Task ZurueckAsync()
        {
            await AusfuehrenMitBusyFlagAsync(async () =>
            {
                // Absolute route to Anmeldung instead of "..", unlike the password page.
                await _navigationService.NavigateToAsync("//Anmeldung", null);
            });
        }
        #endregion
    }
}
