using GALTEBEX.CheckInApp.Controls;
#if ANDROID
using GALTEBEX.CheckInApp.Platforms.Android.Handlers;
#endif

namespace GALTEBEX.CheckInApp.Extensions;

public static class AppBuilderExtensions
{
    /// <summary>
    /// Registers the Android handlers for the nullable date and time pickers; call it while
    /// building the app.
    /// </summary>
    public static MauiAppBuilder UseCheckInApp(this MauiAppBuilder builder)
    {
#if ANDROID
        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<NullableDatePicker, NullableDatePickerHandler>();
            handlers.AddHandler<NullableTimePicker, NullableTimePickerHandler>();
        });
#endif


        return builder;
    }
}
