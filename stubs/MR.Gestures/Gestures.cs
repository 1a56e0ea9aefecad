// Stand-in for MR.Gestures (not served on NuGet here). The licence key is never taken as valid, and
// pinch and pan come from a touch screen, which the stand-in device has not: no gesture is raised.
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

namespace MR.Gestures;

public static class AppBuilderExtensions
{
    /// <summary>No key is taken as valid; without a touch screen no gesture is raised anyway.</summary>
    public static MauiAppBuilder ConfigureMRGestures(this MauiAppBuilder builder, string licenseKey) => builder;
}

public class PinchEventArgs : EventArgs
{
    public PinchEventArgs(double deltaScale) => DeltaScale = deltaScale;

    /// <summary>The factor by which the distance of the fingers changed since the last event.</summary>
    public double DeltaScale { get; }
}

public class PanEventArgs : EventArgs
{
    public PanEventArgs(Point deltaDistance) => DeltaDistance = deltaDistance;

    /// <summary>How far the finger moved since the last event.</summary>
    public Point DeltaDistance { get; }
}

public class ContentView : Microsoft.Maui.Controls.ContentView
{
    public static readonly BindableProperty PinchingCommandProperty =
        BindableProperty.Create(nameof(PinchingCommand), typeof(ICommand), typeof(ContentView));
    public static readonly BindableProperty PanningCommandProperty =
        BindableProperty.Create(nameof(PanningCommand), typeof(ICommand), typeof(ContentView));

    public ICommand? PinchingCommand { get => (ICommand?)GetValue(PinchingCommandProperty); set => SetValue(PinchingCommandProperty, value); }
    public ICommand? PanningCommand { get => (ICommand?)GetValue(PanningCommandProperty); set => SetValue(PanningCommandProperty, value); }
}
