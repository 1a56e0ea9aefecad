/*
 * Code-behind that takes its view model through the constructor and uses it as the page's binding
 * context.
 */
#region Using Directives

using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;

#endregion

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;
public partial class ProbenDetailVorlagenOCR
{
    #region Public Constructors

    public ProbenDetailVorlagenOCR(ProbenDetailVorlagenOCRViewModel vm)
    {
        // Assigned before InitializeComponent, so the XAML bindings already have this view model
        // as their source when they are created.
        BindingContext = vm;

        InitializeComponent();
    }

    #endregion
}
