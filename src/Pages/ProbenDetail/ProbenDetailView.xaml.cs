/*
 * Page that binds the injected detail view model and shows a tab view as its content.
 */
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail;

public partial class ProbenDetailView : ContentPageBase
{

    public ProbenDetailView(ProbenDetailViewModel vm)
    {
        this.BindingContext = vm;

        this.InitializeComponent();

        // Set after InitializeComponent, so it replaces any content the XAML defined.
        this.Content = new ProbenDetailTabs();
    }
}
