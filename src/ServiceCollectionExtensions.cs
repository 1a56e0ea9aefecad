/*
 * Adds a chainable IServiceCollection extension that forwards popup and view-model registration to
 * PopupService.
 */
using GALTEBEX.CheckInApp.Services.PopUp;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;

namespace GALTEBEX.CheckInApp
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddTransientPopup<TPopupView, TPopupViewModel>(this IServiceCollection services)
            where TPopupView : Popup
            where TPopupViewModel : INotifyPropertyChanged
        {
            PopupService.AddTransientPopup<TPopupView, TPopupViewModel>(services);

            // Returning the same collection lets this call chain with other registrations.
            return services;
        }
    }
}
