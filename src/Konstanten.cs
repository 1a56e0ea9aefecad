using Android.Content;
using Android.Runtime;
using Microsoft.Maui.Devices;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace GALTEBEX.CheckInApp
{
    /// <summary>
    /// App-wide settings plus screen sizes in XAML units, cached separately for portrait and
    /// landscape.
    /// </summary>
    public static class Konstanten
    {
        public static string RestUrl = "https://sample-portal.example/probenportal/api/probenerfassung-app/v1";
        public static string ClientVersion = "App-PE:1.0";

        public static string ImpressumUrl = "https://www.institute.example/de/impressum";
        public static string DatenschutzUrl = "https://www.institute.example/de/datenschutz";
        public static string FaqUrl = "https://www.institute.example/check-in/help.pdf";

        public const string DatabaseFilename = "ProbenSQLite.db3";

        /// <summary>
        /// These flags are used whenever a SQLite connection opens this file. With Create, the file
        /// is made on first open.
        /// </summary>
        public const SQLite.SQLiteOpenFlags Flags =
            SQLite.SQLiteOpenFlags.ReadWrite |
            SQLite.SQLiteOpenFlags.Create |
            SQLite.SQLiteOpenFlags.SharedCache |
            SQLite.SQLiteOpenFlags.ProtectionComplete;

        public static string KonfigurationPasswort = "<KONFIGURATION_PASSWORT>";

        public const string BilderOrdnerName = "bilder";

        /// <summary>
        /// AppDataDirectory is private to the app. The path is rebuilt on every access but always
        /// points to the same file.
        /// </summary>
        public static string DatabasePath =>
            Path.Combine(FileSystem.AppDataDirectory, DatabaseFilename);

        /// <summary>
        /// A value of 0 means "not measured yet", so each orientation is measured once and then
        /// served from the cache.
        /// </summary>
        private static double portraitH = 0;
        private static double portraitW = 0;
        private static double landscapeH = 0;
        private static double landscapeW = 0;



        /// <summary>
        /// The values are compared with widths already divided by density. For example, 1080 px at
        /// density 2.625 is about 411, which stays below sm.
        /// </summary>
        public static Dictionary<string, int> breakpoints = new Dictionary<string, int>()
        {
            { "sm", 576 },   // 576px ≥ sm
            { "md", 768 },   // 768px ≥ md
            { "lg", 992 },   // 992px ≥ lg
            { "xl", 1200 },  // 1200px ≥ xl
            { "xxl", 1400 }, // 1400px ≥ xxl
        };

        /// <summary>
        /// Holt die Breite aus den Device Werten und konvertiert diese in XAML Breite.
        /// </summary>
        /// <returns>Breite in XAML Breite als double</returns>
        /// <remarks>
        /// Dieser Code wurde ausgelagert, da es auf verschiedenen Geräten (z.B. S10) Probleme gibt mit der korrekten Anzeige
        /// Deshalb holen wir die Screen Breite von den nativen Values von Android
        /// https://learn.microsoft.com/en-us/dotnet/maui/platform-integration/appmodel/screenmetrics
        /// https://learn.microsoft.com/en-us/dotnet/maui/platform-integration/app-lifecycle?view=net-maui-8.0
        /// </remarks>
        public static double holeScreenWidth()
        {
            // Only the first call per orientation measures. A later size change in the same
            // orientation is not seen.
            var istPortraitO = DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Portrait;
            if (istPortraitO && portraitW != 0) return portraitW;
            if (!istPortraitO && landscapeW != 0) return landscapeW;
            // This MAUI width stays in use if the native lookup below throws.
            var w = DeviceDisplay.Current.MainDisplayInfo.Width;
            try
            {
                w = Platform.AppContext.Resources.DisplayMetrics.WidthPixels;
            }
            catch { }
            // Converts pixels to XAML units, e.g. 1080 / 2.625 ≈ 411.4.
            w /= DeviceDisplay.Current.MainDisplayInfo.Density;
            if (istPortraitO) portraitW = w; else landscapeW = w;
            return w;
        }

        /// <summary>
        /// Ermittelt die Höhe der nativen Android Status Bar.
        /// </summary>
        /// <returns>Höhe als int</returns>
        public static int getStatusBarHeight(Context context)
        {
            var resources = context.Resources;
            // GetIdentifier returns 0 if the resource is missing. Then 0 is returned and the
            // subtraction in holeScreenHeight changes nothing.
            int resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0) return resources.GetDimensionPixelSize(resourceId);
            return 0;
        }

        /// <summary>
        /// Ermittelt die Höhe der nativen Android NavigationBar.
        /// </summary>
        /// <returns>Höhe als int</returns>
        public static int getNavigationBarHeight(Context context)
        {
            var resources = context.Resources;
            int resourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
            if (resourceId > 0) return resources.GetDimensionPixelSize(resourceId);
            return 0;
        }

        /// <summary>
        /// Holt die Höhe aus den Device Werten und konvertiert diese in XAML Höhe.
        /// </summary>
        /// <returns>Höhe in XAML Höhe als double</returns>
        /// <remarks>
        /// Dieser Code wurde ausgelagert, da es auf verschiedenen Geräten (z.B. S10) Probleme gibt mit der korrekten Anzeige
        /// https://learn.microsoft.com/en-us/dotnet/maui/platform-integration/appmodel/screenmetrics
        /// https://learn.microsoft.com/en-us/dotnet/maui/platform-integration/app-lifecycle?view=net-maui-8.0
        /// </remarks>
        public static double holeScreenHeight()
        {
            // Unlike the width, the height is cached only when the native measurement succeeded
            // (isSet), so a fallback value is measured again next time.
            var istPortraitO = DeviceDisplay.Current.MainDisplayInfo.Orientation == DisplayOrientation.Portrait;
            if (istPortraitO && portraitH != 0) return portraitH;
            if (!istPortraitO && landscapeH != 0) return landscapeH;
            var h = DeviceDisplay.Current.MainDisplayInfo.Height;
            bool isSet = false;
            try
            {
                int height = 0;
                var activity = Platform.CurrentActivity;
                Android.Views.IWindowManager windowManager = Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<Android.Views.IWindowManager>();
                var statusBarHeight = getStatusBarHeight(Android.App.Application.Context);
                var navigationBarHeight = getNavigationBarHeight(Android.App.Application.Context);
                if (windowManager is not null)
                {
                    Android.Views.Display display = windowManager.DefaultDisplay;
                    if (display != null)
                    {
                        Android.Util.DisplayMetrics realMetrics = new Android.Util.DisplayMetrics();
                        Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
                        display.GetMetrics(metrics);
                        display.GetRealMetrics(realMetrics);
                        height = metrics.HeightPixels; //Soft-Nav-Bar wird nicht einbezogen
                        // diff shows which system bars GetMetrics already left out compared with
                        // the full real height.
                        var diff = realMetrics.HeightPixels - height;
                        // Example: real 2340, metrics 2208, navigation 132, status 72. diff is
                        // 132, so the result is 2208 - 72 = 2136. Any other diff leaves the height
                        // unchanged.
                        if (diff == 0 || diff == navigationBarHeight) height -= statusBarHeight; //Statusbar einbeziehen
                        else if (diff == statusBarHeight) height -= navigationBarHeight;
                        isSet = true; 
                    }
                    h = height;
                }
            }
            catch { }
            // The density division also runs on the fallback path, so MAUI pixels are converted
            // the same way.
            h /= DeviceDisplay.Current.MainDisplayInfo.Density;
            if (isSet && istPortraitO) portraitH = h;
            else if (isSet) landscapeH = h;
            return h;
        }
    }
}
