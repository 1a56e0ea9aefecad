/*
 * Draws one semi-transparent rectangle per OCR word, placed by the word's bounding box and
 * rotation, and filled with the shared Farbe colour. The rectangles are rebuilt whenever the
 * binding context changes to a page with lines. Tapping a rectangle passes the word and an
 * add/remove action to KastenClickedCommand. Unless the handler cancels, the tapped word's
 * highlight is switched, so at most one word is highlighted at a time.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GALTEBEX.CheckInApp.Models;
using GALTEBEX.CheckInApp.Models.ObservableModels;
using GALTEBEX.CheckInApp.ViewModels.ProbenDetail;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace GALTEBEX.CheckInApp.Pages.ProbenDetail.ProbenDetailVorlagen;

public partial class OCRKasten : ContentView
{
	public static readonly BindableProperty FarbeProperty =
		BindableProperty.Create(
			"Farbe",
			typeof(Color),
			typeof(OCRKasten),
			null,
			BindingMode.OneWay
		);

	public static readonly BindableProperty KastenClickedCommandProperty =
		BindableProperty.Create(
			"KastenClickedCommand",
			typeof(ICommand),
			typeof(OCRKasten),
			null,
			BindingMode.OneWay
		);

	private const double RectangleOpacity = 0.3;
	private const double RectangleAktuellSelektiertOpacity = 0.7;
	
	/// <summary>
	/// Lets WortKlick find a word's rectangle to change its opacity; Add throws if a word equal to
	/// an earlier one occurs.
	/// </summary>
	private Dictionary<OCRWord, Rectangle> _rectangles;
	/// <summary>
	/// Currently highlighted word, or null when none is.
	/// </summary>
	private OCRWord _ausgewaehltesWort;
	private readonly ICommand _wortKlickCommand;

	public OCRKasten()
	{
		// One command is shared by every rectangle; the tapped word arrives as CommandParameter.
		_wortKlickCommand = new Command<OCRWord>(WortKlick);
	}
	
	private void AddWörter(List<OCRLine> lines)
	{
		var absoluteLayout = new AbsoluteLayout();
		_rectangles = new Dictionary<OCRWord, Rectangle>();
		// A word selected among the previous boxes is not among the new ones.
		_ausgewaehltesWort = null;

		foreach (var zeile in lines)
		{
			foreach (var wort in zeile.words)
			{
				var rectangle = new Rectangle()
				{
					Rotation = wort.rotation,
					Opacity = RectangleOpacity,
					AnchorX = 0,
					AnchorY = 0
				};
				rectangle.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = _wortKlickCommand,
					CommandParameter = wort
				});
				rectangle.LayoutBounds(wort.bounding)
					.Bind(Shape.FillProperty, "Farbe", source: this);
				
				absoluteLayout.Add(rectangle);
				_rectangles.Add(wort, rectangle);
			}
		}
		
		Content = absoluteLayout;
	}

	protected override void OnBindingContextChanged()
	{
		var context = (ObservableOCRPage)BindingContext;
		// With null or empty lines nothing is rebuilt, so the old rectangles and selection stay.
		if (context.lines is { Count: > 0 })
			AddWörter(context.lines);
	}

	private void WortKlick(OCRWord ocrWord)
	{
		// Entfernen only when the already highlighted word is tapped again; otherwise Hinzufuegen.
		var aktion = KastenClickedAktion.Hinzufuegen;
			
		if (_ausgewaehltesWort is null)
			aktion = KastenClickedAktion.Hinzufuegen;
		else if (ReferenceEquals(_ausgewaehltesWort, ocrWord))
			aktion = KastenClickedAktion.Entfernen;
		else if (_ausgewaehltesWort is not null)
			aktion = KastenClickedAktion.Hinzufuegen;
		
		var args = new KastenClickedArgs(ocrWord, aktion);
		KastenClickedCommand.Execute(args);
		// The handler sees the args before any highlight changes, so setting Cancel leaves the
		// selection as it was.
		if (args.Cancel)
			return;
		
		if (_ausgewaehltesWort is null)
		{
			_rectangles[ocrWord].Opacity = RectangleAktuellSelektiertOpacity;
			_ausgewaehltesWort = ocrWord;
		}
		else if (ReferenceEquals(_ausgewaehltesWort, ocrWord))
		{
			_rectangles[ocrWord].Opacity = RectangleOpacity;
			_ausgewaehltesWort = null;
		}
		else if (_ausgewaehltesWort is not null)
		{
			_rectangles[_ausgewaehltesWort].Opacity = RectangleOpacity;
			_rectangles[ocrWord].Opacity = RectangleAktuellSelektiertOpacity;
			_ausgewaehltesWort = ocrWord;
		}
	}

	public Color? Farbe
	{
		get => GetValue(FarbeProperty) as Color;
		set => SetValue(FarbeProperty, value);
	}

	public ICommand KastenClickedCommand
	{
		get => GetValue(KastenClickedCommandProperty) as ICommand;
		set => SetValue(KastenClickedCommandProperty, value);
	}
}
