/*
 * Android application entry point that hands app construction to MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;

namespace GALTEBEX.CheckInApp
{
    [Application(UsesCleartextTraffic = true)] //um Verbindung auf http-Verbindung zu erlauben
    public class MainApplication : MauiApplication
    {
        /// <summary>
        /// The Android runtime uses this handle constructor to create the managed application
        /// object.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
