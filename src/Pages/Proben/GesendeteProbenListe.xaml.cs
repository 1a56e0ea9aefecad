/*
 * MAUI content view whose constructor only builds its layout from the paired XAML.
 */
using Microsoft.Maui.Controls;
using GALTEBEX.CheckInApp.ViewModels.Proben;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.ViewModels;

namespace GALTEBEX.CheckInApp.Pages.Proben;
public partial class GesendeteProbenListe : ContentView
{
    public GesendeteProbenListe()
    {
        // Builds the elements declared in the XAML; they do not exist before this call.
        InitializeComponent();
    }
}
