/*
 * Code-behind for a XAML page whose bindings resolve against the view model passed in.
 */
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;


namespace GALTEBEX.CheckInApp.Pages.Anmeldung
{
    public partial class AnmeldungPage : ContentPageBase
    {
        public AnmeldungPage(AnmeldungViewModel vm)
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML-created elements inherit this context.
            BindingContext = vm;
        }
    }
}
