/*
 * Plain content page whose layout comes from its XAML via InitializeComponent.
 */
namespace GALTEBEX.CheckInApp.Pages;

public partial class ContentPageBase : ContentPage
{
    public ContentPageBase()
    {
        InitializeComponent();
    }
}
