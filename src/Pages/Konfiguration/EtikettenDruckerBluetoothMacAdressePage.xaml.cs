/*
 * Loads its XAML layout, then binds it to the view model passed into the constructor.
 */
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;

namespace GALTEBEX.CheckInApp.Pages.Konfiguration;

public partial class EtikettenDruckerBluetoothMacAdressePage : ContentPageBase
{
    public EtikettenDruckerBluetoothMacAdressePage(EtikettenDruckerBluetoothMacAdresseViewModel vm)
    {
        this.InitializeComponent();
        // XAML bindings resolve against this view model.
        this.BindingContext = vm;
    }
}
