using GALTEBEX.CheckInApp.Controls;
using GALTEBEX.CheckInApp.Platforms.Android.Handlers;

namespace GALTEBEX.CheckInApp.Extensions;

public static class AppBuilderExtensions
{
    /// <summary>
    /// Registers the Android handlers for the nullable date and time pickers; call it while
    /// building the app.
    /// </summary>
    public static MauiAppBuilder UseCheckInApp(this MauiAppBuilder builder)
    {
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<NullableDatePicker, NullableDatePickerHandler>();
            handlers.AddHandler<NullableTimePicker, NullableTimePickerHandler>();
        });


        return builder;
    }
}
