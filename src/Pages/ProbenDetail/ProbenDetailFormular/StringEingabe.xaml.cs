using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
	public partial class StringEingabe : ContentView
	{
		/// <summary>
		/// Builds a single-line field: title row on top, the input with its warning marker below,
		/// and the magnifier to the right.
		/// </summary>
		public StringEingabe()
		{
			var grid = Komponenten.FormularKomponenten.ErhalteEingabeGrid();
			var label = Komponenten.FormularKomponenten.ErhalteLabel();
			var eingabeGrid = Komponenten.FormularKomponenten.ErhalteEingabefeldWrapper();
			var warnungsButton = Komponenten.FormularKomponenten.ErhalteWarnungsButton();
			// The warning marker sits in the wrapper's narrow column 1; the entry added below
			// stays in column 0.
			eingabeGrid.Add(warnungsButton.Column(1));
			var eingabe = new Entry { TextColor = Colors.Black, MaxLength=255 };
			eingabe.Bind(Entry.TextProperty, "Wert");
			// Once this binding resolves, TextLaenge replaces the initial cap of 255.
			eingabe.Bind(InputView.MaxLengthProperty, "TextLaenge");
			eingabeGrid.Add(eingabe);
			var lupenButton = Komponenten.FormularKomponenten.ErhalteLupenButton();
			grid.Add(label.ColumnSpan(2));
			grid.Add(eingabeGrid.Row(1));
			grid.Add(lupenButton.Column(1).Row(1));
			Content = grid;
		}
	}
}
