// Stand-in for Android starting the app: creates the application and the main activity on the
// main thread the way Android does, then runs the main thread until the input ends or Ctrl+C.
using Android.OS;
using Android.Runtime;
using GALTEBEX.CheckInApp;

Looper.PrepareMainLooper();
var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
application.OnCreate();
new MainActivity().PerformCreate(Android.App.Application.Context, null);

Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    Looper.MainLooper!.Quit();
};
new Thread(() =>
{
    while (Console.In.ReadLine() != null) { }
    Looper.MainLooper!.Quit();
}) { IsBackground = true }.Start();
Looper.Loop();
