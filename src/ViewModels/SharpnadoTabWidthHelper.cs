using Microsoft.Maui.Devices;
using Sharpnado.Tabs;

namespace GALTEBEX.CheckInApp.ViewModels;

/// <summary>
/// Helfer-Klasse zur korrekten Verwendung von SharpnandoTabs, Ermittlung und Änderung der Tab-Breite.
/// </summary>
public class SharpnadoTabWidthHelper
{
    /// <summary>
    /// Konstruktor für SharpnadoTabWidthHelper
    /// </summary>
    /// <param name="anzahlTabs">Anzahl der Tabs, auf die die Breite aufgeteilt wird</param>
    /// <param name="setTabWidth">Setzt die ermittelte Tab-Breite</param>
    public SharpnadoTabWidthHelper(int anzahlTabs, Action<double> setTabWidth) 
    {
        setTabWidth(GetTabWidth(anzahlTabs));
        // Recomputed on every display change, e.g. rotation, so the tabs keep filling the full
        // width.
        DeviceDisplay.Current.MainDisplayInfoChanged += (sender, e) => setTabWidth(GetTabWidth(anzahlTabs));
    }

    private double GetTabWidth(int anzahlTabs)
    {
        // Uses the MAUI width, not the native one from Konstanten. Example: 1080 / 2.625 / 3 ≈
        // 137.1. With anzahlTabs = 0 the double division gives infinity.
        var breite = DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density / anzahlTabs;
        return breite;
    }
}
