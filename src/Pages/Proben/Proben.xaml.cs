/*
 * Page whose binding context and code-built tab view share one view model; when navigation passes
 * a "geloescht" value, that entry is removed from the list.
 */
using GALTEBEX.CheckInApp.ViewModels.Proben;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using MR.Gestures;
using Color = Microsoft.Maui.Graphics.Color;

namespace GALTEBEX.CheckInApp.Pages.Proben;

public partial class Proben : ContentPageBase, IQueryAttributable
{
    private ProbenViewModel vm;

    public Proben(ProbenViewModel vm)
    {
        BindingContext = vm;
        this.vm = vm;
        InitializeComponent();
        // Set after InitializeComponent, so it replaces any content the XAML defined.
        Content = new ProbenTabs(vm);
    }

    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query != null)
        {
            query.TryGetValue("geloescht", out var geloescht);
            if (geloescht != null) await vm.EntferneProbeAusListeAsync((string)geloescht);
            // Cleared so the same value is not removed again if the dictionary is reapplied.
            query.Clear();
        }
    }
}
