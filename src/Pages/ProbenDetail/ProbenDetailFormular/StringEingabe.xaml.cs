/*
 * Assembles a single-line text field from the shared pieces: label on top across both columns, the
 * Entry and its warning icon in the wrapper below, and the template magnifier on the right.
 */
using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
	public partial class StringEingabe : ContentView
	{
		public StringEingabe()
		{
			var eingabeGrid = Komponenten.FormularKomponenten.ErhalteEingabeGrid();
			var label = Komponenten.FormularKomponenten.ErhalteLabel();
			var eingabeFeldWrapper = Komponenten.FormularKomponenten.ErhalteEingabefeldWrapper();
			var warnungsButton = Komponenten.FormularKomponenten.ErhalteWarnungsButton();
			eingabeFeldWrapper.Add(warnungsButton.Column(1));
			var eingabe = new Entry { TextColor = Colors.Black, MaxLength=255 };
			eingabe.Bind(Entry.TextProperty, "Wert");
			// MaxLength 255 holds until the binding to TextLaenge supplies the field's own limit.
			eingabe.Bind(InputView.MaxLengthProperty, "TextLaenge");
			eingabeFeldWrapper.Add(eingabe);
			var lupenButton = Komponenten.FormularKomponenten.ErhalteLupenButton();
			eingabeGrid.Add(label.ColumnSpan(2));
			eingabeGrid.Add(eingabeFeldWrapper.Row(1));
			eingabeGrid.Add(lupenButton.Column(1).Row(1));
			Content = eingabeGrid;
		}
	}
}
