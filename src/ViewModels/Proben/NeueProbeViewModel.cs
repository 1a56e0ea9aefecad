/*
 * Backs a screen for picking a template (Vorlage) for a new sample. The full template list is
 * fetched once into alleVorlagen, while Vorlagen holds the subset the view shows. The search
 * command runs under the base busy flag, waits for 500 ms without a newer call, then filters
 * alleVorlagen on the UI context and swaps in a new Vorlagen collection.
 */
using System.Collections.ObjectModel;
using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using GALTEBEX.CheckInApp.Services.Proben;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GALTEBEX.CheckInApp.ViewModels.Proben;

public partial class NeueProbeViewModel : ViewModelBase
{
    private readonly IProbenService _probenService;

    /// <summary>
    /// Replaced on every search call; cancelling the old instance aborts the pending delay of the
    /// previous call.
    /// </summary>
    private CancellationTokenSource _throttleCts = new CancellationTokenSource();
    /// <summary>
    /// Full unfiltered list; it stays null until loading succeeds, and until then Suchen does
    /// nothing.
    /// </summary>
    private IList<Vorlage> alleVorlagen;

    [ObservableProperty]
    private ObservableCollection<Vorlage> _vorlagen = new();

    [ObservableProperty]
    private string _sucheInVorlagenText = "";

    [ObservableProperty]
    private Vorlage? _ausgewaehlteVorlage;

    [ObservableProperty]
    private bool _mitVorlage = true;

    public NeueProbeViewModel(
        IProbenService service,
        INetzwerkVerbindungService netzwerkVerbindungService
    )
        : base(netzwerkVerbindungService)
    {
        _probenService = service;
        // Started without awaiting, so the constructor returns before the templates arrive, and a
        // failure shows up only as a toast.
        LadeVorlagenAsync();
    }

    private async Task LadeVorlagenAsync()
    {
        try
        {
            var vorlagen = await _probenService.HoleVorlagenAsync();
            alleVorlagen = vorlagen;
            Vorlagen = new(vorlagen);
        }
        catch
        {
            await Toast.Make("Die Vorlagen konnten nicht geladen werden.", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
        }
    }

    private void aktualisiereVorlagen(IList<Vorlage> auswahl)
    {
        // A selected template that is not in the new result is cleared, so the selection never
        // points outside the visible list.
        if(AusgewaehlteVorlage != null && !auswahl.Contains(AusgewaehlteVorlage))
        {
            AusgewaehlteVorlage = null;
        }
        // Assigning a new collection instance makes the generated property raise one change
        // notification for the whole list.
        Vorlagen = new(auswahl);
    }

    #region Commands

    [RelayCommand(CanExecute = nameof(CanExecute))]
    public async Task SucheInVorlagenAsync()
    {
        await AusfuehrenMitBusyFlagAsync(async () =>
        {
            await DebouncedSuchenAsync();
        });
    }

    private async Task DebouncedSuchenAsync()
    {
        // If a newer call cancels this delay, the OnlyOnRanToCompletion continuation is cancelled
        // too and awaiting it throws, which the empty catch swallows, so only the last call within
        // 500 ms filters.
        try
        {
            // Throttle aufheben über neue CancellationToken
            Interlocked.Exchange(ref _throttleCts, new CancellationTokenSource()).Cancel();

            // warten
            await Task
                .Delay(TimeSpan.FromMilliseconds(500), _throttleCts.Token)
                .ContinueWith(
                    (System.Threading.Tasks.Task task) =>
                    {
                        // Runs on the captured synchronization context, so the list is replaced on
                        // the thread that started the search.
                        Suchen();
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext()
                );
        }
        catch { }
    }

    private void Suchen()
    {
        if(Vorlagen is null || alleVorlagen is null)
        {
            return;
        }

        // An empty search text restores the full list.
        if(SucheInVorlagenText.Length > 0)
        {
            string query = SucheInVorlagenText;
            // VorlagenNr suche soll erstmal separat bleiben, weil es schwierger
            // wird "100" glecih zu finden und nicht "1009"
            int vorlagenNr = -1;
            Int32.TryParse(query, out vorlagenNr);
            Vorlage[] sortiert;
            if(vorlagenNr != -1)
            {
                // VorlagenNr is compared as text by prefix, so the query "10" keeps numbers 10,
                // 100 and 1009, while Bezeichnung matches case-insensitively anywhere in the name.
                sortiert = alleVorlagen
                    .Where(c =>
                        Convert.ToString(c.VorlagenNr).StartsWith(query)
                        || c.Bezeichnung.ToLower().Contains(query.ToLower())
                    )
                    .ToArray();
            }
            else
            {
                sortiert = alleVorlagen
                    .Where(c => c.Bezeichnung.ToLower().Contains(query.ToLower()))
                    .ToArray();
            }
            aktualisiereVorlagen(sortiert);
        }
        else
        {
            aktualisiereVorlagen(alleVorlagen);
        }
    }

    #endregion
}
