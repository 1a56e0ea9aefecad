/*
 * Builds a labelled numeric text field in a shared form grid from FormularKomponenten helpers. Its
 * wrapper holds the entry plus a warning button, and a lookup button sits beside the wrapper. The
 * entry's text binds to "Wert" and its maximum length binds to "TextLaenge", both read from the
 * binding context the parent assigns.
 */
#pragma warning disable
using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
	public class NumericEingabe : global::Microsoft.Maui.Controls.ContentView
	{
		public NumericEingabe()
		{
			var eingabeGrid = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteEingabeGrid();
			var label = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteLabel();
			var eingabeFeldWrapper = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteEingabefeldWrapper();
			var warningButton = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteWarnungsButton();
			// The warning button is placed in column 1 of the wrapper, and the entry added below
			// defaults to column 0, so the button sits to the right of the text.
			eingabeFeldWrapper.Add (warningButton.Column (1));
			var entry = new global::Microsoft.Maui.Controls.Entry {
				// A numeric keyboard only changes the on-screen keyboard; Text is still a string
				// bound to Wert, so any checking of the digits happens elsewhere.
				Keyboard = global::Microsoft.Maui.Keyboard.Numeric,
				TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
			}.Bind (global::Microsoft.Maui.Controls.Entry.TextProperty, "Wert")
			.Bind (global::Microsoft.Maui.Controls.VisualElement.StyleProperty, "FormularEntry", source: new global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension())
			.Bind (global::Microsoft.Maui.Controls.InputView.MaxLengthProperty, "TextLaenge");
			eingabeFeldWrapper.Add(entry);
			var lupeImage = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteLupenButton();
			// The label spans row 0, and row 1 holds the wrapper in column 0 and the lookup button
			// in column 1.
			eingabeGrid.Add(label.ColumnSpan (2));
			eingabeGrid.Add(eingabeFeldWrapper.Row (1));
			eingabeGrid.Add(lupeImage.Row (1).Column (1));
			Content = eingabeGrid;
		}
		
		private void InitializeComponent()
		{
			var nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope (this, nameScope);
		}
	}
}
