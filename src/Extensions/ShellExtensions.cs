/*
 * Creates a loading popup with the given title, shows it over the shell and returns it to the
 * caller as an IDisposable.
 */
using GALTEBEX.CheckInApp.Pages;
using CommunityToolkit.Maui.Views;
using System;

namespace GALTEBEX.CheckInApp.Extensions
{
    public static class ShellExtensions
    {
        public static IDisposable ShowLadeanzeigePopup(this Shell shell, string titel = LadeanzeigePopup.DefaultTitle)
        {
            var loadingDialog = new LadeanzeigePopup
            {
                Title = titel
            };

            // Showing is queued on the shell's dispatcher, so the method can return before the
            // popup is on screen.
            shell.Dispatcher.Dispatch(() =>
            {
                shell.ShowPopup(loadingDialog);
            });

            return loadingDialog;
        }
    }
}
