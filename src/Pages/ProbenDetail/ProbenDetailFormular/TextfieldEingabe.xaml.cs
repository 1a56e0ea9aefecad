/*
 * Assembles a multi-line text field the same way as the single-line one. It uses an Editor instead
 * of an Entry, and no length limit is bound.
 */
using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
    public partial class TextfieldEingabe : ContentView
    {
        public TextfieldEingabe()
        {
            var eingabeGrid = Komponenten.FormularKomponenten.ErhalteEingabeGrid();
            var label = Komponenten.FormularKomponenten.ErhalteLabel();
            var eingabeFeldWrapper = Komponenten.FormularKomponenten.ErhalteEingabefeldWrapper();
            var warnungsButton = Komponenten.FormularKomponenten.ErhalteWarnungsButton();
            eingabeFeldWrapper.Add(warnungsButton.Column(1));
            // AutoSize TextChanges lets the Editor's height follow its content as text is typed.
            // The wrapper's MinimumHeightRequest keeps that row at least 45 high.
            var eingabe = new Editor { AutoSize = EditorAutoSizeOption.TextChanges, TextColor = Colors.Black, FontSize = 18 };
            eingabe.Bind(Entry.TextProperty, "Wert");
            eingabeFeldWrapper.Add(eingabe);
            var lupenButton = Komponenten.FormularKomponenten.ErhalteLupenButton();
            eingabeGrid.Add(label.ColumnSpan(2));
            eingabeGrid.Add(eingabeFeldWrapper.Row(1));
            eingabeGrid.Add(lupenButton.Column(1).Row(1));
            Content = eingabeGrid;
        }
    }
}
