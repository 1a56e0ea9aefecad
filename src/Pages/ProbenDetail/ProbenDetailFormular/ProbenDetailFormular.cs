/*
 * Lays out a sample-detail form whose input views each bind their BindingContext to one named
 * property of this view's own context. The constructor measures the screen against the "md"
 * breakpoint to choose a two-column grid layout or a single vertical stack, then builds it.
 * GeneriereStack builds each layout once and caches its ScrollView, so later switches reuse it. A
 * handler on display changes rebuilds or swaps only when the mode flips. When the current content
 * is unloaded, that handler is removed from the static display event.
 */
#pragma warning disable
using CommunityToolkit.Maui.Markup;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular
{
	public class ProbenDetailFormular : global::Microsoft.Maui.Controls.ContentView
	{
		/// <summary>
		/// True when the screen width is at least the "md" breakpoint; it decides which container
		/// GeneriereStack returns or builds.
		/// </summary>
		private bool twoColumns;
		private global::Microsoft.Maui.Controls.Grid Heading;
		/// <summary>
		/// Once set, these cached containers are reused, so each layout is built at most once per
		/// form instance.
		/// </summary>
		private global::Microsoft.Maui.Controls.ScrollView SingleColumnContainer;
		private global::Microsoft.Maui.Controls.ScrollView TwoColumnsContainer;
		private global::Microsoft.Maui.Controls.ContentView Probenformular;
		
		/// <summary>
		/// Reuses the cached container for the current mode, or else creates fresh input views and
		/// builds that mode's layout, so no view is ever shared between the two containers; it then
		/// swaps Content and moves the Unloaded handler to the new content.
		/// </summary>
		public void GeneriereStack()
		{
			global::Microsoft.Maui.Controls.ScrollView container;
			if (twoColumns && TwoColumnsContainer != null) container = TwoColumnsContainer;
			else if (!twoColumns && SingleColumnContainer != null) container = SingleColumnContainer;
			else {
			// Each input gets the named sub-object as its BindingContext, so its inner "Wert"
			// binding resolves against it. For example, the herstellung date view binds to
			// context.Herstellungsdatum.Wert.
			var eBeschreibung = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Beschreibung");
			var eEigenschaften1 = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Eigenschaften1");
			var eEigenschaften2 = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Eigenschaften2");
			var eEigenschaften3 = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Eigenschaften3");
			var eEigenschaften4 = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Eigenschaften4");
			var eEigenschaften5 = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Eigenschaften5");
			var eLieferant = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Lieferant");
			var eTemperatur = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Temperatur");
			var eOrtProbennahme = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "OrtDerProbenziehung");
			var eOrtProbennahmeAlternativ = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "AlternativerOrtDerProbenziehung");
			// This one is a TextfieldEingabe bound to "ProbenHinweisExtern".
			var eAuftragsnummer = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.TextfieldEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "ProbenHinweisExtern");
			var ePreisBemerkung = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "ProbenpreisBemerkung");
			var eZeitProbenUnt = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.ZeitEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "ZeitpunktProbenziehung");
			var eDatumHerstellung = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.DatumEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Herstellungsdatum");
			var eDatumLieferung = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.DatumEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "Lieferdatum");
			var eDatumProbennahme = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.DatumEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "DatumProbenziehung");
			var eMHD = new GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailFormular.StringEingabe().Bind (global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, "MHD");
			// A fresh Heading is built for each new layout, because one view instance can have
			// only one parent.
			Heading = new global::Microsoft.Maui.Controls.Grid() {
				// Auto sizes the title row, and the plain 1 converts to an absolute 1-unit row
				// that holds the 1-high separator.
				RowDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Rows.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Auto, 1 }),
				Margin = new global::Microsoft.Maui.Thickness(5, 25, 5, 25),
				Children = {
					new global::Microsoft.Maui.Controls.Label() { 
						Text = "Probenziehung und Probenuntersuchung",
						TextColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#ff000000"),
						FontSize = 16,
						FontAttributes = global::Microsoft.Maui.Controls.FontAttributes.Bold,
						Margin = new global::Microsoft.Maui.Thickness (0, 0, 0, 5)
					},
					
					new global::Microsoft.Maui.Controls.Label() { 
						// The -5 horizontal margins cancel the heading grid's 5 margins, so the
						// separator line runs the full width.
						HorizontalOptions = global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand, 
						HeightRequest = 1, 
						BackgroundColor = global::Microsoft.Maui.Graphics.Color.FromArgb("#ffe5e5e5"), 
						Margin = new global::Microsoft.Maui.Thickness (-5, 0, -5, 0) 
					}.Row(1)
				}
			};
			// Two-column layout: a vertical stack of grids whose columns share the width equally.
			if (twoColumns)
			{
			// Grid abschnitt
			container = new global::Microsoft.Maui.Controls.ScrollView {
				Content = new global::Microsoft.Maui.Controls.VerticalStackLayout {
					// Two star columns with only column 0 filled, so the description takes half
					// the width.
					new global::Microsoft.Maui.Controls.Grid() {
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eBeschreibung,
						}
					},new global::Microsoft.Maui.Controls.Grid() {
						// The first pair of rows holds Eigenschaften1 and 3, and the next holds 2
						// and 4, so left to right reads 1, 3, 2, 4.
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eEigenschaften1,
							eEigenschaften3.Column(1),
						}
					},new global::Microsoft.Maui.Controls.Grid() {
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eEigenschaften2,
							eEigenschaften4.Column(1),
						}
					},new global::Microsoft.Maui.Controls.Grid() {
						// Four star columns give each field a quarter of the width.
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eDatumHerstellung,
							eMHD.Column(1),
							eLieferant.Column(2),
							eDatumLieferung.Column(3),
						}
					},Heading,
					new global::Microsoft.Maui.Controls.Grid() {
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eDatumProbennahme,
							eZeitProbenUnt.Column(1),
							eTemperatur.Column(2),
							eEigenschaften5.Column(3),
						}
					},
					new global::Microsoft.Maui.Controls.Grid() {
						// The alternative location has no Column call, so it defaults to column 0,
						// left of OrtProbennahme in column 1.
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eOrtProbennahme.Column(1),
							eOrtProbennahmeAlternativ,
						}
					},
					new global::Microsoft.Maui.Controls.Grid() {
						ColumnDefinitions = global::CommunityToolkit.Maui.Markup.GridRowsColumns.Columns.Define(new global::Microsoft.Maui.GridLength[] { global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star, global::CommunityToolkit.Maui.Markup.GridRowsColumns.Star }),
						Children = {
							eAuftragsnummer,
							ePreisBemerkung.Column(1),
						}
					},
				}
			};
			// Caches the container so a later switch back to two columns skips the rebuild.
			TwoColumnsContainer = container;
			}
			else
			{
			// Linear abschnitt
			container = new global::Microsoft.Maui.Controls.ScrollView {
				Content = new global::Microsoft.Maui.Controls.VerticalStackLayout {
					// Same views in the two-column layout's left-to-right, row-by-row order, so
					// the field order matches in both modes.
					eBeschreibung,
					eEigenschaften1,
					eEigenschaften3,
					eEigenschaften2,
					eEigenschaften4,
					eDatumHerstellung,
					eMHD,
					eLieferant,
					eDatumLieferung,
					Heading,
					eDatumProbennahme,
					eZeitProbenUnt,
					eTemperatur,
					eEigenschaften5,
					eOrtProbennahmeAlternativ,
					eOrtProbennahme,
					eAuftragsnummer,
					ePreisBemerkung,
				}
			};
			// Caches the single-column container for later switches back.
			SingleColumnContainer = container;
			}
			}
			// Content is never null here because the constructor first sets a placeholder Grid.
			// Detaching from the outgoing content keeps its removal during the swap from running
			// OnUnloaded and stopping display tracking.
			Content.Unloaded -= OnUnloaded;
			Content = container;
			// Only the current container carries the handler, so unloading the form itself
			// unsubscribes from display changes.
			Content.Unloaded += OnUnloaded;
		}
		
		public ProbenDetailFormular()
		{
			// The comparison is >=, so a width exactly at the breakpoint already gives two
			// columns.
			twoColumns = Konstanten.holeScreenWidth () >= Konstanten.breakpoints ["md"];
			// Placeholder content so GeneriereStack can detach Unloaded from Content on its first
			// call.
			Content = new global::Microsoft.Maui.Controls.Grid();
			GeneriereStack();
			// A static event, so it keeps a reference to this form until OnUnloaded removes it.
			global::Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfoChanged += DisplayChanged;
		}
		
		/// <summary>
		/// Fires on any main-display change, such as rotation. It rebuilds only when the width
		/// crosses the breakpoint. For example, turning a device so its width goes from below to
		/// above "md" flips twoColumns to true and installs the cached or newly built grid layout.
		/// </summary>
		void DisplayChanged (object sender, global::Microsoft.Maui.Devices.DisplayInfoChangedEventArgs e)
		{
			bool newTwoColumns = Konstanten.holeScreenWidth () >= Konstanten.breakpoints ["md"];
			if (newTwoColumns != twoColumns) {
				twoColumns = newTwoColumns;
				GeneriereStack ();
			}
		}
		/// <summary>
		/// Runs when the current container unloads and removes this form from the static display
		/// event.
		/// </summary>
		void OnUnloaded (object sender, global::System.EventArgs e)
		{
			global::Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfoChanged -= DisplayChanged;
		}
		/// <summary>
		/// Registers this view as "Probenformular" in a new name scope, sets StyleId only if it is
		/// unset, and assigns the field; MemberNotNull tells the compiler the field is non-null
		/// after the call.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.MemberNotNull("Probenformular")]
		private void InitializeComponent()
		{
			var __nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope (this, __nameScope);
			((global::Microsoft.Maui.Controls.Internals.INameScope)__nameScope).RegisterName ("Probenformular", this);
			if (this.StyleId == null) this.StyleId = "Probenformular";
			Probenformular = this;
		}
	}
}
