using GALTEBEX.CheckInApp.ViewModels.Dialog;
using Microsoft.Maui.Controls;

namespace GALTEBEX.CheckInApp.Pages.Dialog;

public partial class DialogPopup : CommunityToolkit.Maui.Views.Popup
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DialogPopup"/> class.
    /// </summary>
    /// <param name="vm">The <see cref="DialogViewModel"/>.</param>
    public DialogPopup(DialogViewModel vm)
    {
        InitializeComponent();
        // Tapping outside closes the dialog, so it returns false there, the same answer the cancel
        // choice gives.
        ResultWhenUserTapsOutsideOfPopup = false;
        BindingContext = vm;
    }

    private void Cancel(object sender, EventArgs e)
    {
        Close(false);
    }
    private void OK(object sender, EventArgs e)
    {
        Close(true);
    }
}
