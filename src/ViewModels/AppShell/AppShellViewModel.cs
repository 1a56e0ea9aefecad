/*
 * Backs the app shell. It shows the last synchronisation time and the remaining sample-number
 * count, which AnmeldungViewModel writes after login. It offers logout, a manual sync and links to
 * the imprint, privacy and FAQ pages. Logout and sync run inside the base
 * AusfuehrenMitBusyFlagAsync wrapper.
 */
using GALTEBEX.CheckInApp.Extensions;
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.PopUp;
using GALTEBEX.CheckInApp.Services.Synchronisierung;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GALTEBEX.CheckInApp.ViewModels.AppShell;

public partial class AppShellViewModel : ViewModelBase
{
    private readonly INavigationService _navigationService;
    private readonly IAnmeldungService _anmeldungService;
    private readonly ISynchronisierungService _synchronisierungService;
    private readonly INetzwerkVerbindungService _netzwerkVerbindungService;
    private readonly PopupService _popupService;

    /// <summary>
    /// Setting this also raises a change for LetzteSynchronisierungString so the displayed text
    /// follows.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LetzteSynchronisierungString))]
    private DateTime? _letzteSynchronisierung;

    [ObservableProperty]
    private int? _verbleibendeProbennummern;

    public AppShellViewModel(INetzwerkVerbindungService netzwerkVerbindungService,
        INavigationService navigationService,
        IAnmeldungService anmeldungService,
        ISynchronisierungService synchronisierungService,
        PopupService popupService) : base(netzwerkVerbindungService)
    {
        _navigationService = navigationService;
        _anmeldungService = anmeldungService;
        _synchronisierungService = synchronisierungService;
        _netzwerkVerbindungService = netzwerkVerbindungService;
        _popupService = popupService;
    }

    /// <summary>
    /// Null shows "-". Otherwise the "f" format gives the full date with short time in the current
    /// culture.
    /// </summary>
    public string LetzteSynchronisierungString =>
        LetzteSynchronisierung == null
            ? "-"
            : LetzteSynchronisierung.Value.ToString("f");

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task AbmeldenAsync()
    {
        await AusfuehrenMitBusyFlagAsync(async () =>
        {
            // Calls the logout service with false, then returns to the main route.
            await _anmeldungService.LogoutAsync(false);
            await _navigationService.GeheZuMainRoute();
        });
    }

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task SynchronisierenAsync()
    {
        await AusfuehrenMitBusyFlagAsync(async () =>
        {
            // Without a network connection only a toast is shown and no sync is attempted.
            if (!IstOnline)
            {
                await Toast.Make("Es gibt keine Netzwerkverbindung").Show();
                return;
            }

            // The loading popup closes via using on both paths. Any sync exception is swallowed
            // into an error toast, so the command never fails outward.
            using (Shell.Current.ShowLadeanzeigePopup())
            {
                try
                {
                    await _synchronisierungService.SynchronisierenAsync();
                    await Toast.Make("Synchronisation war erfolgreich").Show();
                }
                catch
                {
                    await Toast.Make("Es gab einen Fehler bei der Synchronisation").Show();
                }
            }
        });
    }

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task ZurImpressumSeiteAsync() => await ZurSeiteAsync(Konstanten.ImpressumUrl);

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task ZurDatenschutzSeiteAsync() => await ZurSeiteAsync(Konstanten.DatenschutzUrl);

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task ZurFaqSeiteAsync() => await ZurSeiteAsync(Konstanten.FaqUrl);
}
