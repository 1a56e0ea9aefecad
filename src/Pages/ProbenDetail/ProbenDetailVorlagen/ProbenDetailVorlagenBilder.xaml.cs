/*
 * Code-behind for a content view whose layout is defined in XAML.
 */
namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;

public partial class ProbenDetailVorlagenBilder : ContentView
{
	public ProbenDetailVorlagenBilder()
    {
        // Builds the XAML-defined controls; named elements are null before this call.
        InitializeComponent();
    }
}
