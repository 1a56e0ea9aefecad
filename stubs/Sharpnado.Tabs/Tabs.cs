// Stand-in for Sharpnado.Tabs (not served on NuGet here): a tab bar whose SelectedIndex follows
// the tapped tab, a switcher that shows only the child at SelectedIndex, and a view that creates
// its content.
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Tabs")]

namespace Sharpnado.Tabs;

public static class AppBuilderExtensions
{
    /// <summary>
    /// Returns the builder unchanged and ignores loggerEnable, so nothing is registered and nothing
    /// is logged. The Sharpnado.Tabs extension of this name sets the library up on the builder and
    /// turns its logger on or off with that flag.
    /// </summary>
    public static MauiAppBuilder UseSharpnadoTabs(this MauiAppBuilder builder, bool loggerEnable) => builder;
}

public class TabItem : ContentView
{
}

public class UnderlinedTabItem : TabItem
{
    public static readonly BindableProperty LabelProperty =
        BindableProperty.Create(nameof(Label), typeof(string), typeof(UnderlinedTabItem));

    public string? Label { get => (string?)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
}

[ContentProperty(nameof(Tabs))]
public class TabHostView : ContentView
{
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay);

    public TabHostView()
    {
        var leiste = new HorizontalStackLayout();
        Tabs.CollectionChanged += (_, _) =>
        {
            leiste.Clear();
            foreach (var tab in Tabs)
            {
                tab.GestureRecognizers.Clear();
                tab.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = Tabs.IndexOf(tab)) });
                leiste.Add(tab);
            }
        };
        Content = leiste;
    }

    public ObservableCollection<TabItem> Tabs { get; } = new();

    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
}

public class ViewSwitcher : Grid
{
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, _, _) => ((ViewSwitcher)bindable).ZeigeAuswahl());

    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

    public bool Animate { get; set; }

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        ZeigeAuswahl();
    }

    void ZeigeAuswahl()
    {
        for (var i = 0; i < Children.Count; i++)
            ((VisualElement)Children[i]).IsVisible = i == SelectedIndex;
    }
}

/// <summary>
/// Creates its TView, which takes the inherited BindingContext, once it is on the screen and
/// visible, after DelayInMilliseconds; until then it shows an activity indicator.
/// </summary>
public class DelayedView<TView> : ContentView where TView : View, new()
{
    bool erstellt;

    public DelayedView()
    {
        Loaded += (_, _) => ErstelleWennSichtbar();
        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(IsVisible)) ErstelleWennSichtbar();
        };
    }

    void ErstelleWennSichtbar()
    {
        if (erstellt || !IsLoaded || !IsVisible) return;
        erstellt = true;
        if (UseActivityIndicator) Content = new ActivityIndicator { IsRunning = true, Color = AccentColor };
        Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(DelayInMilliseconds), () => Content = new TView());
    }

    public bool Animate { get; set; }

    public int DelayInMilliseconds { get; set; }

    public Color? AccentColor { get; set; }

    public bool UseActivityIndicator { get; set; }
}
