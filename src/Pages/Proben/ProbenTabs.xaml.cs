/*
 * Code-behind for a content view whose layout is defined in XAML.
 */
using GALTEBEX.CheckInApp.ViewModels.Proben;

namespace GALTEBEX.CheckInApp.Pages.Proben;

public partial class ProbenTabs : ContentView
{
	public ProbenTabs(ProbenViewModel vm)
	{
		// Builds the markup's elements; named elements exist only after this.
		InitializeComponent();
	}
}
