using GALTEBEX.CheckInApp.Data.DataTransferObjects;
using GALTEBEX.CheckInApp.ViewModels.Proben;

namespace GALTEBEX.CheckInApp.Pages.Proben;

public partial class NeueProbePopup
{
	private readonly NeueProbeViewModel _vm;

	public NeueProbePopup(NeueProbeViewModel vm)
	{
		InitializeComponent();
		// Tapping outside creates no sample, the same answer as Abbrechen.
		ResultWhenUserTapsOutsideOfPopup = null;
		BindingContext = _vm = vm;
	}

	private void Abbrechen(object sender, EventArgs e)
	{
		Close(null);
	}

	private void OK(object sender, EventArgs e)
	{
		// With a template the sample takes over its values; without one it starts blank.
		Close(_vm.MitVorlage && _vm.AusgewaehlteVorlage != null ? new Probe(_vm.AusgewaehlteVorlage) : new Probe());
	}
}
