// Stand-in for CommunityToolkit.Maui.Markup (not served on NuGet here): the fluent binding and
// layout helpers the app's C# views call.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Layouts;

namespace CommunityToolkit.Maui.Markup;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkitMarkup(this MauiAppBuilder builder) => builder;
}

public static class ElementExtensions
{
    public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path = ".", object? source = null)
        where TBindable : BindableObject
    {
        bindable.SetBinding(targetProperty, new Binding(path, source: source));
        return bindable;
    }

    /// <summary>Binds Command to path on source, and CommandParameter to parameterPath on the element's own BindingContext.</summary>
    public static TapGestureRecognizer BindCommand(this TapGestureRecognizer gesture, string path, object? source = null, string parameterPath = ".")
    {
        gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(path, source: source));
        // The toolkit's BindCommand also takes a source for the parameter and works on any element
        // with a Command; this one accepts only a TapGestureRecognizer.
        gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(parameterPath));
        return gesture;
    }

    public static TBindable Row<TBindable>(this TBindable bindable, int row) where TBindable : BindableObject
    {
        Grid.SetRow(bindable, row);
        return bindable;
    }

    public static TBindable Column<TBindable>(this TBindable bindable, int column) where TBindable : BindableObject
    {
        Grid.SetColumn(bindable, column);
        return bindable;
    }

    public static TBindable ColumnSpan<TBindable>(this TBindable bindable, int span) where TBindable : BindableObject
    {
        Grid.SetColumnSpan(bindable, span);
        return bindable;
    }

    public static TBindable LayoutBounds<TBindable>(this TBindable bindable, Rect bounds) where TBindable : BindableObject
    {
        AbsoluteLayout.SetLayoutBounds(bindable, bounds);
        return bindable;
    }
}

public static class GridRowsColumns
{
    public static GridLength Auto => GridLength.Auto;

    public static GridLength Star => GridLength.Star;

    public static class Rows
    {
        public static RowDefinitionCollection Define(params GridLength[] heights)
            => new(heights.Select(h => new RowDefinition(h)).ToArray());
    }

    public static class Columns
    {
        public static ColumnDefinitionCollection Define(params GridLength[] widths)
            => new(widths.Select(w => new ColumnDefinition(w)).ToArray());
    }
}
