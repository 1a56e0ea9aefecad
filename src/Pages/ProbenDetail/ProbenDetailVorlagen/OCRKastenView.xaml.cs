/*
 * Code-behind that only loads the layout defined in XAML.
 */
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;

public partial class OCRKastenView
{
    public OCRKastenView()
	{
		InitializeComponent();
	}
}
