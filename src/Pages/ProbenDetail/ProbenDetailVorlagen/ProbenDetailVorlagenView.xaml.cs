/*
 * Page whose constructor receives its view model and sets it as the binding context.
 */
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;
namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;

public partial class ProbenDetailVorlagenView : ContentPageBase
{
    public ProbenDetailVorlagenView(ProbenDetailVorlagenViewModel vm)
    {
		// Set before InitializeComponent, so bindings declared in XAML see the view model as they
		// are created.
		BindingContext = vm;

        InitializeComponent();
    }
}
