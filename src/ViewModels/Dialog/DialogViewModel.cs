using GALTEBEX.CheckInApp.Services.NetzwerkVerbindung;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace GALTEBEX.CheckInApp.ViewModels.Dialog
{
    /// <summary>
    /// ViewModel vom GenerischenDialogView.
    /// </summary>
    public partial class DialogViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Der Titel vom Popup-Dialog.
        /// </summary>
        [ObservableProperty]
        [NotNull]
        private string? dialogTitle = "";

        /// <summary>
        /// Der Text im Popup-Dialog.
        /// </summary>
        [ObservableProperty]
        [NotNull]
        private string? dialogText = "";

        /// <summary>
        /// Der Text auf der Aktionsschaltfläche "Abbrechen".
        /// </summary>
        [ObservableProperty]
        [NotNull]
        private string? dialogCancelText = "Abbrechen";

        /// <summary>
        /// Der Text auf der Aktionsschaltfläche "OK".
        /// </summary>
        [ObservableProperty]
        [NotNull]
        private string? dialogOkText = "OK";

        #endregion

        #region Konstruktors

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="netzwerkVerbindungService">Der <see cref="INetzwerkVerbindungService"/>, um die Änderung des Netzwerk-Status zu überwachen.</param>
        public DialogViewModel(INetzwerkVerbindungService netzwerkVerbindungService) : base(netzwerkVerbindungService)
        {
        }

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="netzwerkVerbindungService">Der <see cref="INetzwerkVerbindungService"/>, um die Änderung des Netzwerk-Status zu überwachen.</param>
        /// <param name="titel">Der Titel vom Popup-Dialog.</param>
        /// <param name="text">Der Text im Popup-Dialog.</param>
        /// <param name="cancelText">Der Text auf der Aktionsschaltfläche "Abbrechen".</param>
        /// <param name="okText">Der Text auf der Aktionsschaltfläche "OK".</param>
        public DialogViewModel(INetzwerkVerbindungService netzwerkVerbindungService,
                                    string titel = "",
                                    string text = "",
                                    string cancelText = "Abbrechen",
                                    string okText = "OK") : base(netzwerkVerbindungService)
        {
            // The defaults match the field initializers, so an omitted argument gives the same
            // text as the service-only constructor. A call with only the service resolves to that
            // constructor, because C# prefers the overload that needs no default values. Each
            // assignment goes through the generated property and raises a change notification.
            DialogTitle = titel;
            DialogText = text;
            DialogCancelText = cancelText;
            DialogOkText = okText;
        }
        #endregion
    }
}
