/*
 * Code-behind that builds a XAML-defined content view when constructed.
 */
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail;

public partial class ProbenDetailTabs : ContentView
{
    public ProbenDetailTabs()
    {
        InitializeComponent();
    }
}
