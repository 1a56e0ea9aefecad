using System;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;

namespace GALTEBEX.CheckInApp.Services
{
    /// <summary>
    /// Helper für den DependencyService, um Services ohne Constructor-Injection
    /// direkt zu instanziieren
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Helperklasse für DependencyService, gibt den aktuellen Serviceprovider zurück
        /// </summary>
        public static IServiceProvider Services => MauiApplication.Current.Services;
    }
}
