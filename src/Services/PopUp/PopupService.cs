using System.ComponentModel;
using CommunityToolkit.Maui.Views;

namespace GALTEBEX.CheckInApp.Services.PopUp
{
    /// <summary>
    /// Shows the popup registered for a view model, created with that view model.
    /// </summary>
    public class PopupService
    {
        private static readonly Dictionary<Type, Type> popupZuViewModel = new();

        private readonly IServiceProvider _services;

        public PopupService(IServiceProvider services)
        {
            _services = services;
        }

        public static void AddTransientPopup<TPopupView, TPopupViewModel>(IServiceCollection services)
            where TPopupView : Popup
            where TPopupViewModel : INotifyPropertyChanged
        {
            popupZuViewModel[typeof(TPopupViewModel)] = typeof(TPopupView);
            services.AddTransient<TPopupView>();
        }

        /// <summary>
        /// Shows the popup on the current page and returns what it was closed with.
        /// </summary>
        public Task<object?> ShowPopupAsync<TViewModel>(TViewModel viewModel) where TViewModel : INotifyPropertyChanged
        {
            var popup = (Popup)ActivatorUtilities.CreateInstance(_services, popupZuViewModel[typeof(TViewModel)], viewModel);
            return Shell.Current.CurrentPage.ShowPopupAsync(popup);
        }
    }
}
