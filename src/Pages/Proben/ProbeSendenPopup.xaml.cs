/*
 * Shows a popup bound to the shell view model and closes it with one of three string results,
 * chosen by which handler fires and the toggle's state.
 */
using GALTEBEX.CheckInApp.ViewModels.AppShell;

namespace GALTEBEX.CheckInApp.Pages.Proben;

public partial class ProbeSendenPopup {
	public static string FREIGEGEBEN = "FREIGEGEBEN"; //Option: Senden und freigeben
	public static string GESPEICHERT = "GESPEICHERT"; //Option: Nur senden
	public static string ABGEBROCHEN = "ABGEBROCHEN";

	public ProbeSendenPopup(AppShellViewModel vm) {
		InitializeComponent();
		BindingContext = vm;
	}

	private void SchliessePopup(object sender, EventArgs e) {
		// Cancel path closes with ABGEBROCHEN without reading the toggle.
		Close(ABGEBROCHEN);
	}

	private void SchliessePopupMitErgebnis(object sender, EventArgs e) {
		Close(freigebenToggle.IsToggled ? FREIGEGEBEN : GESPEICHERT);
	}
}
