/*
 * Drives the sign-in screen. On each arrival it fills the name fields with the offline user name
 * held by the service. The login command is enabled only through LoginErlaubt. When a different
 * user tries to log in, it first requires a network connection and a confirmed logout dialog. It
 * then calls the login service and picks a synchronisation step from the result kind. If no
 * exception is thrown, it writes the last-sync time and the remaining sample-number count into the
 * shared AppShellViewModel and navigates to the main route, while any exception message ends up in
 * Fehler.
 */
using System;
using System.Threading.Tasks;
using GALTEBEX.CheckInApp.Extensions;
using GALTEBEX.CheckInApp.Services.Anmeldung;
using GALTEBEX.CheckInApp.Services.Navigation;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Proben;
using GALTEBEX.CheckInApp.Services.PopUp;
using GALTEBEX.CheckInApp.Services.Synchronisierung;
using GALTEBEX.CheckInApp.ViewModels.AppShell;
using GALTEBEX.CheckInApp.ViewModels.Dialog;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;

namespace GALTEBEX.CheckInApp.ViewModels.Anmeldung;

public partial class AnmeldungViewModel : ViewModelBase
{
    private readonly INavigationService _navigationService;
    private readonly IAnmeldungService _anmeldungService;
    private readonly ISynchronisierungService _synchronisierungService;
    private readonly IProbenService _probenService;
    private readonly PopupService _popupService;
    private readonly AppShellViewModel _appShellViewModel;
    private readonly INetzwerkVerbindungService _netzwerkVerbindungService;

    /// <summary>
    /// Holds the user name the service had stored; offline, LoginErlaubt only allows a login when
    /// Benutzername equals it, so every change must re-evaluate the login command.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private string? _gespeicherterUsername;

    /// <summary>
    /// The typed user name; besides gating the login command, it also drives KonfigurationSichtbar.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    [NotifyPropertyChangedFor(nameof(KonfigurationSichtbar))]
    private string? _benutzername;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private string? _kennwort;

    [ObservableProperty]
    private string? _fehler;

    /// <summary>
    /// Set once from AppInfo in the constructor and never changed here.
    /// </summary>
    [ObservableProperty]
    private string _versionsNummer;

    public AnmeldungViewModel(
        INavigationService navigationService,
        IProbenService probenService,
        IAnmeldungService anmeldungService,
        ISynchronisierungService synchronisierung,
        INetzwerkVerbindungService netzwerkVerbindungService,
        PopupService popupService,
        AppShellViewModel appShellViewModel) : base(netzwerkVerbindungService)
    {
        _navigationService = navigationService;
        _anmeldungService = anmeldungService;
        _synchronisierungService = synchronisierung;
        _probenService = probenService;
        _popupService = popupService;
        _appShellViewModel = appShellViewModel;
        _netzwerkVerbindungService = netzwerkVerbindungService;

        _versionsNummer = AppInfo.Current.VersionString;
    }

    /// <summary>
    /// True when the typed name is "konfig" in any casing, e.g. "KONFIG" or "Konfig", which reveals
    /// the configuration entry.
    /// </summary>
    public bool KonfigurationSichtbar => string.Equals(Benutzername, "konfig", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Resets the form on every arrival. Both name fields get the stored offline name, so the
    /// offline rule in LoginErlaubt passes by default for that user. Password and error are
    /// cleared.
    /// </summary>
    public override async Task NavigatedToAsync(NavigatedToEventArgs e)
    {
        await base.NavigatedToAsync(e);
        var offlineUsername = await _anmeldungService.ErhalteOfflineNutzernameAsync();
        Benutzername = offlineUsername;
        GespeicherterUsername = offlineUsername;
        Kennwort = null;
        Fehler = null;
    }

    /// <summary>
    /// Pushes the sync timestamp and the remaining sample-number count into the shared shell view
    /// model, so its display reflects the state after login.
    /// </summary>
    public async Task InitialisiereAppShellViewModelAsync()
    {
        _appShellViewModel.LetzteSynchronisierung = await _synchronisierungService.GetLetzteSynchronisierungAsync();
        _appShellViewModel.VerbleibendeProbennummern = await _probenService.GetAnzahlVerbleibendeProbennummernAsync();
    }

    private async Task<bool> TesteObEinloggenMoeglichAsync()
    {
        // Only a switch to another user needs checks; returning false aborts the login before any
        // loading popup is shown.
        if (await _anmeldungService.IstLoginversuchMitAnderemUserAsync(Benutzername))
        {
            // wenn man nicht online ist, kann keinem anderen Nutzer eine Einloggmöglichkeit gegeben werden
            if (!IstOnline)
            {
                await Shell.Current.DisplayAlert("Achtung", "Ohne Netzwerkverbindung kann kein neuer User eingeloggt werden.", "OK");
                return false;
            }

            // The dialog result decides: false keeps the current user and stops the login, true
            // lets LoginAsync go on.
            var dialog = new DialogViewModel(_netzwerkVerbindungService, "Achtung", "Soll der aktuell eingeloggte Nutzer (" + GespeicherterUsername + ") ausgeloggt werden?\r\nBei einem Logout werden *ALLE* ungesendeten Proben und Bilder gelöscht.", "Abbrechen", "OK");
            bool logout = (bool)await _popupService.ShowPopupAsync<DialogViewModel>(dialog);
            if (!logout)
            {
                return false;
            }
        }
        return true;
    }

    [RelayCommand(CanExecute = nameof(LoginErlaubt))]
    public async Task LoginAsync()
    {
        await AusfuehrenMitBusyFlagAsync(async () =>
        {
            if (!await TesteObEinloggenMoeglichAsync())
            {
                return;
            }

            // The loading popup is disposed by the using block, so it closes after success, after
            // an error and after the invalid-login branch alike.
            using (Shell.Current.ShowLadeanzeigePopup())
            {
                try
                {

#nullable disable
                    var duration = ToastDuration.Short;
                    var fontSize = 14;

                    (var loginErgebnis, var probennummernFehler) = await _anmeldungService.LoginAsync(Benutzername, Kennwort);
                    switch (loginErgebnis)
                    {
                        // A newly logged-in user runs a full synchronisation before the success
                        // toast.
                        case LoginErgebnis.ErfolgreichNeuEingeloggt:
                            await _synchronisierungService.SynchronisierenAsync();
                            await Toast.Make("Erfolgreich eingeloggt", duration, fontSize).Show();
                            break;
                        case LoginErgebnis.ErfolgreichWiederEingeloggt:
                            // A returning user is synced only when there was no sync yet or the
                            // last one lies in a different calendar year than now, e.g. a last
                            // sync in the previous year triggers one, a sync earlier this year
                            // does not.
                            var letzteSynchronisierung = await _synchronisierungService.GetLetzteSynchronisierungAsync();
                            if (letzteSynchronisierung == null)
                            {
                                await Toast.Make("Synchronisiere...", duration, fontSize).Show();
                                await _synchronisierungService.SynchronisierenAsync();
                            }
                            else
                            {
                                if (letzteSynchronisierung.Value.Year != DateTime.Now.Year)
                                {
                                    // Das Jahr hat sich geändert, aber es ist noch von vor dem letzten Jahr synchronisiert. Also synchronisieren.
                                    await Toast.Make("Probennummern sind veraltet. Synchronisiere...", duration, fontSize).Show();
                                    await _synchronisierungService.SynchronisierenAsync();
                                }
                            }
                            await Toast.Make("Erfolgreich verifiziert", duration, fontSize).Show();
                            break;
                        case LoginErgebnis.UngueltigerLogin:
                            // Falls back to a generic message when the service gave none or an
                            // empty one.
                            Fehler = string.IsNullOrEmpty(probennummernFehler) ? "Es gab einen Fehler." : probennummernFehler;
                            break;
                        default:
                            // An unknown result kind is thrown inside the try, so the catch below
                            // turns its message into Fehler.
                            throw new InvalidOperationException($"Ungekanntes Loginergebnis {loginErgebnis}");
                    }
                    await InitialisiereAppShellViewModelAsync();
                    await _navigationService.GeheZuMainRoute();

                }
                catch (Exception e)
                {
                    // Any failure, including sync or navigation errors, is shown as the exception
                    // message instead of propagating; the shell update and navigation are then
                    // skipped.
                    Fehler = e.Message;
                }
#nullable enable
            }
        });
    }

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task ZuKonfigurationAsync()
    {
        await AusfuehrenMitBusyFlagAsync(async () =>
        {
            await _navigationService.NavigateToAsync("//Anmeldung/Konfiguration");
        });
    }

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task ZurImpressumSeiteAsync() => await ZurSeiteAsync(Konstanten.ImpressumUrl);

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task ZurDatenschutzSeiteAsync() => await ZurSeiteAsync(Konstanten.DatenschutzUrl);

    /// <summary>
    /// Needs the base CanExecute plus a non-empty name and password. Online any user passes.
    /// Offline only the stored one does: with stored "user1", typing "user1" passes, while typing
    /// "user2" or having no stored name fails.
    /// </summary>
    private bool LoginErlaubt()
    {
        if (!CanExecute() || string.IsNullOrEmpty(Benutzername) || string.IsNullOrEmpty(Kennwort))
        {
            return false;
        }
        else
        {
            // Man kann offline nur genau den Nutzer einloggen, der davor auch eingeloggt war ohne online zu sein.
            if (IstOnline)
            {
                return true;
            }
            else
            {
                return GespeicherterUsername != null
                    && GespeicherterUsername == Benutzername;
            }
        }
    }

    /// <summary>
    /// Whenever the base signals a change, both commands are re-queried so LoginErlaubt re-runs its
    /// online-dependent rule.
    /// </summary>
    protected override void ChangeCanExecuteCommands(CanExecuteChangedArgs args)
    {
        base.ChangeCanExecuteCommands(args);
        LoginCommand.NotifyCanExecuteChanged();
        ZuKonfigurationCommand.NotifyCanExecuteChanged();
    }
}
