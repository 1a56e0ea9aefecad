/*
 * Observable holder of screen width and height in device-independent units, taken from
 * Konstanten's measurements.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace GALTEBEX.CheckInApp.ViewModels
{
    public partial class ScreenInfo : ObservableObject
    {
        public static ScreenInfo Current { get; set; }

        [ObservableProperty]
        private double _screenBreite;
        [ObservableProperty]
        private double _screenHoehe;
        [ObservableProperty]
        private bool _screenIstGroesserSM = Konstanten.holeScreenWidth() >= Konstanten.breakpoints["sm"];

        /// <summary>
        /// Width and height stay 0 until this runs.
        /// </summary>
        public void AktualisiereScreenInfos()
        {
            ScreenBreite = Konstanten.holeScreenWidth();
            ScreenHoehe = Konstanten.holeScreenHeight();
            ScreenIstGroesserSM = ScreenBreite >= Konstanten.breakpoints["sm"];
        }
    }
}
