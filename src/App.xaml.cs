/*
 * Forces the light theme, creates a shared ScreenInfo that is refreshed at startup and whenever
 * the main display changes, then takes the AppShell from the service container as the main page.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using GALTEBEX.CheckInApp.ViewModels;

namespace GALTEBEX.CheckInApp
{
    public partial class App : Application
    {
        public App()
        {
            UserAppTheme = AppTheme.Light;
            // Android's own night mode is turned off as well, so the system dark setting cannot
            // override the light theme.
            AndroidX.AppCompat.App.AppCompatDelegate.DefaultNightMode = AndroidX.AppCompat.App.AppCompatDelegate.ModeNightNo;

            InitializeComponent();

            // Current is set before the display event is subscribed, because the handler reads
            // Current.
            ViewModels.ScreenInfo.Current = new ViewModels.ScreenInfo();
            ViewModels.ScreenInfo.Current.AktualisiereScreenInfos();

            DeviceDisplay.Current.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;

            // GetRequiredService throws if AppShell is not registered.
            MainPage = Services.Helper.Services.GetRequiredService<AppShell>();
        }

        void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            ViewModels.ScreenInfo.Current.AktualisiereScreenInfos();
        }
    }
}
