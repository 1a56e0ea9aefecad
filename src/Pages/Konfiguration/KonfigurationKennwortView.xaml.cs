/*
 * Shows a MAUI page whose XAML bindings read from the view model passed to the constructor.
 */
using Microsoft.Maui.Controls;
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;

namespace GALTEBEX.CheckInApp.Pages.Konfiguration
{
    public partial class KonfigurationKennwortView : ContentPageBase
    {
        public KonfigurationKennwortView(KonfigurationKennwortViewModel vm)
        {
            InitializeComponent();

            // Set after InitializeComponent, so the XAML elements already exist and inherit this
            // context.
            this.BindingContext = vm;
        }
    }
}
