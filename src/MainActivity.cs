/*
 * Launcher activity that pins the font scale to 1, so the system font-size setting cannot enlarge
 * text beyond what the layouts were built for.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Content.Res;

namespace GALTEBEX.CheckInApp
{
    /// <summary>
    /// Listing these configuration changes makes Android hand rotation, size, density and UI-mode
    /// changes to the running activity instead of recreating it.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Unspecified, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Die Zoom-Ansicht an der FontSize begrenzen:
        /// </summary>
        protected override void AttachBaseContext(Context @base)
        {
            var overrideConfiguration = new Configuration(@base.Resources.Configuration) { FontScale = 1f };
            base.ApplyOverrideConfiguration(overrideConfiguration);
            base.AttachBaseContext(@base);
        }
    }
}
