/*
 * Loading popup with a bindable title that defaults to DefaultTitle; because Dispose closes the
 * popup, a using block over an instance keeps the popup open only until the block ends.
 */
using CommunityToolkit.Maui.Views;

namespace GALTEBEX.CheckInApp.Pages;

public partial class LadeanzeigePopup : Popup, IDisposable
{
    public const string DefaultTitle = "Lädt...";
    /// <summary>
    /// Changing the value through SetValue or a binding runs TitleChanged, which writes the new
    /// value back through the Title property.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(LadeanzeigePopup), defaultValue: DefaultTitle, propertyChanged: TitleChanged);

    private static void TitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((LadeanzeigePopup)bindable).Title = (string)newValue;
    }
        
    public LadeanzeigePopup()
    {
        InitializeComponent();
        // Binding against the popup itself lets the XAML read Title directly.
        BindingContext = this;
    }
    
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public void Dispose() => Close();
}
