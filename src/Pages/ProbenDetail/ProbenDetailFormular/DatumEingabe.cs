/*
 * Builds a labelled date field whose nullable date picker is two-way-able bound to "Wert" of the
 * view's binding context, laid out in a shared form grid beside a date-picker lookup button. The
 * grid, label, wrapper and button all come from FormularKomponenten helpers, so their look is set
 * there.
 */
#pragma warning disable
using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
	public class DatumEingabe : global::Microsoft.Maui.Controls.ContentView
	{
		public DatumEingabe()
		{
			var eingabeGrid = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteEingabeGrid();
			var label = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteLabel();
			var eingabeFeldWrapper = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteEingabefeldWrapper();
			// The picker's NullableDate binds to "Wert", so an unset date can stay null rather
			// than falling back to a default date.
			var nullableDatePicker = new global::GALTEBEX.CheckInApp.Controls.NullableDatePicker {
				TextColor = global::Microsoft.Maui.Graphics.Colors.Black,
				FontSize = 18,
			}.Bind (global::GALTEBEX.CheckInApp.Controls.NullableDatePicker.NullableDateProperty, "Wert");
			eingabeFeldWrapper.Add(nullableDatePicker);
			var lupeImage = GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten.FormularKomponenten.ErhalteDatePickerLupenButton();
			// The label spans both columns of row 0, and row 1 holds the wrapped picker in column
			// 0 and the lookup button in column 1.
			eingabeGrid.Add(label.ColumnSpan (2));
			eingabeGrid.Add(eingabeFeldWrapper.Row (1));
			eingabeGrid.Add(lupeImage.Row (1).Column (1));
			Content = eingabeGrid;
		}
		
		/// <summary>
		/// Gives this view its own name scope so names registered inside it resolve locally.
		/// </summary>
		private void InitializeComponent()
		{
			var nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope (this, nameScope);
		}
	}
}
