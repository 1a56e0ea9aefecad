namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;

public partial class ProbenDetailVorlagenUebersicht : ContentView
{
	/// <summary>
	/// Sets no BindingContext; the template page hands on its ProbenDetailVorlagenViewModel.
	/// </summary>
	public ProbenDetailVorlagenUebersicht()
	{
		InitializeComponent();
	}
}
