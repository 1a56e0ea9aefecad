/*
 * Assembles a time field from the shared pieces. It uses a NullableTimePicker whose NullableTime
 * property is bound to Wert, and the magnifier that sends OeffneZeitVorlagenCommand.
 */
using GALTEBEX.CheckInApp.Controls;
using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
    public partial class ZeitEingabe : ContentView
    {
        /// <summary>
        /// Handler for a Picker's SelectedIndexChanged. Choosing the entry at index 0 resets
        /// SelectedIndex to -1, leaving no selection, so the first item works as a clear option
        /// rather than a value. The change to -1 raises the event again, but -1 is not 0, so it
        /// stops there.
        /// </summary>
        private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            if (picker.SelectedIndex == 0)
            {
                picker.SelectedIndex = -1;
            }
        }

        public ZeitEingabe()
        {
            var eingabeGrid = Komponenten.FormularKomponenten.ErhalteEingabeGrid();
            var label = Komponenten.FormularKomponenten.ErhalteLabel();
            var eingabeFeldWrapper = Komponenten.FormularKomponenten.ErhalteEingabefeldWrapper();
            var warnungsButton = Komponenten.FormularKomponenten.ErhalteWarnungsButton();
            eingabeFeldWrapper.Add(warnungsButton.Column(1));
            var eingabe = new NullableTimePicker { TextColor = Colors.Black, FontSize = 18 };
            eingabe.Bind(NullableTimePicker.NullableTimeProperty, "Wert");
            eingabeFeldWrapper.Add(eingabe);
            var lupenButton = Komponenten.FormularKomponenten.ErhalteZeitPickerLupenButton();
            eingabeGrid.Add(label.ColumnSpan(2));
            eingabeGrid.Add(eingabeFeldWrapper.Row(1));
            eingabeGrid.Add(lupenButton.Column(1).Row(1));
            Content = eingabeGrid;
        }
    }
}
