/*
 * Builds, in code, the shared pieces of each detail form field: a title label, a two-row layout
 * grid, a wrapper whose background and warning icon react to the value, and magnifier images that
 * send tap commands to the page's view model. Label, wrapper and icon bind to the field item in
 * their own binding context, while the magnifier taps reach up to the ProbenDetailViewModel. Each
 * call returns a new instance.
 */
using GALTEBEX.CheckInApp.Extensions.BindingConverter;
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;
using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.Komponenten
{
	public static class FormularKomponenten
	{
		public static Label ErhalteLabel()
		{
			return new Label { TextColor = Color.FromArgb("#ff000000") }.Bind(Label.TextProperty, "Titel");
		}

		public static Grid ErhalteEingabeGrid()
		{
			// Row 0 is a fixed 20 high for the label and row 1 takes the rest. Column 1 is 45 wide
			// so the magnifier sits beside the input while the label spans both columns.
			return new Grid
			{
				Padding = new Thickness(0, 7.5, 0, 7.5),
				RowDefinitions = Rows.Define(20, Star),
				ColumnDefinitions = Columns.Define(Star, 45)
			};
		}


		public static Image ErhalteLupenButton()
        {
			TapGestureRecognizer lupenCommand= new TapGestureRecognizer();
			// FindAncestorBindingContext at level 1 finds the first ancestor whose binding context
			// is a ProbenDetailViewModel and binds the command there. Parameter path "." passes
			// this field's own binding context as the command parameter.
			lupenCommand.BindCommand("OeffneVorlagenCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProbenDetailViewModel), 1), parameterPath: ".");
			var lupenButton = new Image { Source = "suche.png", HeightRequest = 30, MaximumHeightRequest = 30, WidthRequest = 30 };
			lupenButton.GestureRecognizers.Add(lupenCommand);
			return lupenButton;
		}

		public static Image ErhalteDatePickerLupenButton()
		{
			TapGestureRecognizer lupenCommand = new TapGestureRecognizer();
			// Same tap wiring as ErhalteLupenButton, differing only in the command name.
			lupenCommand.BindCommand("OeffneDatumVorlagenCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProbenDetailViewModel), 1), parameterPath: ".");
			var lupenButton = new Image { Source = "suche.png", HeightRequest = 30, MaximumHeightRequest = 30, WidthRequest = 30 };
			lupenButton.GestureRecognizers.Add(lupenCommand);
			return lupenButton;
		}

		public static Image ErhalteZeitPickerLupenButton()
		{
			TapGestureRecognizer lupenCommand = new TapGestureRecognizer();
			lupenCommand.BindCommand("OeffneZeitVorlagenCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProbenDetailViewModel), 1), parameterPath: ".");
			var lupenButton = new Image { Source = "suche.png", HeightRequest = 30, MaximumHeightRequest = 30, WidthRequest = 30 };
			lupenButton.GestureRecognizers.Add(lupenCommand);
			return lupenButton;
		}

		public static Grid ErhalteEingabefeldWrapper()
		{
			var eingabefeldWrapper = new Grid { MinimumHeightRequest = 45, Padding = 0, ColumnDefinitions = Columns.Define(Star, 10) };
			// The converter gets Wert then Vorlagenwert, so the background follows how the value
			// compares with the template value. Column 1, 10 wide, holds the warning icon.
			eingabefeldWrapper.SetBinding(VisualElement.BackgroundColorProperty, new MultiBinding
			{
				Converter = new ProbenFormularHintergrundConverter(),
				Bindings = new List<BindingBase> { new Binding("Wert"), new Binding("Vorlagenwert") }
			});
			return eingabefeldWrapper;
		}

		public static Image ErhalteWarnungsButton()
		{
			var warnungsButton = new Image { Source = "warnung.png", HeightRequest = 10, WidthRequest = 10, MaximumHeightRequest = 10, MaximumWidthRequest = 10 };
			// Visibility comes from RegexMatchConverter given Wert then Regex, so the icon shows
			// or hides as the value is checked against the pattern.
			warnungsButton.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
			{
				Converter = new RegexMatchConverter(),
				Bindings = new List<BindingBase> { new Binding("Wert"), new Binding("Regex") }
			});
			return warnungsButton;
		}
	}
}
