/*
 * View that calls its bound view model's LadeBilderAsync each time a platform handler is attached.
 */
namespace GALTEBEX.CheckInApp.Pages.ProbenDetail;

public partial class ProbenDetailBilderListe : ContentView
{
	public ProbenDetailBilderListe()
	{
		InitializeComponent();
	}

	protected override void OnHandlerChanging(HandlerChangingEventArgs args)
	{
		base.OnHandlerChanging(args);

		// Skips detach; BindingContext must already be a ProbenDetailViewModel here, or the cast
		// or call throws.
		if (args.NewHandler is not null)
			((GALTEBEX.CheckInApp.ViewModels.ProbenDetail.ProbenDetailViewModel)BindingContext).LadeBilderAsync();
	}
}
