/*
 * Code-behind for a XAML content view whose constructor builds its markup-defined layout.
 */
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.ViewModels.Proben;

namespace GALTEBEX.CheckInApp.Pages.Proben;

public partial class ProbenListe : ContentView
{
    public ProbenListe()
    {
        // Creates the XAML-declared elements, which stay null until this call.
        InitializeComponent();
    }
}
