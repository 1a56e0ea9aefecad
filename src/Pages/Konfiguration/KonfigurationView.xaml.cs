/*
 * Code-behind for a page that loads its XAML layout and binds it to the configuration view model
 * passed in.
 */
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;

namespace GALTEBEX.CheckInApp.Pages.Konfiguration;

public partial class KonfigurationView : ContentPageBase
{
    public KonfigurationView(KonfigurationViewModel vm)
    {
        InitializeComponent();

        // Übergabe des Viewmodels an die Basicklasse
        BindingContext = vm;
    }
}
