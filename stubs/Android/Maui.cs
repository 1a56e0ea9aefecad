// Stand-in for MAUI's Android layer (MauiApplication, MauiAppCompatActivity, Platform): what
// .NET MAUI does on Android to start the app, show its window and answer its alerts, without a
// screen. What the screen shows (route and title of each page, alerts) is printed.
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public static MauiApplication Current { get; private set; } = null!;

        public IServiceProvider Services { get; private set; } = null!;

        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            StandInDevice.Register();
            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public Window Window { get; private set; } = null!;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Platform.CurrentActivity = this;
            var mauiContext = new MauiContext(new AlertServices(MauiApplication.Current.Services));
            var application = MauiApplication.Current.Application;
            var applicationHandler = new StandInApplicationHandler();
            applicationHandler.SetMauiContext(mauiContext);
            application.Handler = applicationHandler;

            Window = (Window)application.CreateWindow(new ActivationState(mauiContext));
            var windowHandler = new StandInWindowHandler();
            windowHandler.SetMauiContext(mauiContext);
            Window.Handler = windowHandler;

            if (Window.Page is Shell shell)
            {
                shell.Handler = new StandInViewHandler();
                shell.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentState))
                        ZeigeAn(shell);
                };
                shell.Navigated += (_, _) => ZeigeAktuelleSeite(shell);
                ZeigeAn(shell);
                ZeigeAktuelleSeite(shell);
            }
        }

        static readonly System.Reflection.MethodInfo sendAppearing = typeof(BaseShellItem).GetMethod("SendAppearing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!;
        static readonly System.Reflection.MethodInfo sendDisappearing = typeof(BaseShellItem).GetMethod("SendDisappearing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!;
        ShellItem? angezeigterEintrag;
        Page? angezeigteSeite;

        /// <summary>
        /// What a renderer does when the shell moves: creates the root page of the current item,
        /// and lets the item or page that is now on the screen appear and the one that left disappear.
        /// </summary>
        void ZeigeAn(Shell shell)
        {
            (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
            if (shell.CurrentItem != angezeigterEintrag)
            {
                if (angezeigterEintrag != null) sendDisappearing.Invoke(angezeigterEintrag, null);
                angezeigterEintrag = shell.CurrentItem;
                if (angezeigterEintrag != null) sendAppearing.Invoke(angezeigterEintrag, null);
            }
            else if (shell.CurrentPage != angezeigteSeite)
            {
                angezeigteSeite?.SendDisappearing();
                shell.CurrentPage?.SendAppearing();
            }
            angezeigteSeite = shell.CurrentPage;
        }

        static void ZeigeAktuelleSeite(Shell shell) => Console.WriteLine($"[screen] {shell.CurrentState?.Location} \"{shell.CurrentPage?.Title}\"");

        /// <summary>
        /// Unlike MAUI's Android handlers, which create native Android objects and views, these
        /// handlers and the view handler below create a plain object as their platform element.
        /// </summary>
        class StandInApplicationHandler : ApplicationHandler
        {
            protected override object CreatePlatformElement() => new object();
        }

        class StandInWindowHandler : WindowHandler
        {
            protected override object CreatePlatformElement() => new object();
        }

        class StandInViewHandler() : ViewHandler<IView, object>(ViewMapper)
        {
            protected override object CreatePlatformView() => new object();
        }

        /// <summary>The app's services, plus the alert dialog that MAUI asks for by key.</summary>
        class AlertServices(IServiceProvider services) : IServiceProvider, IKeyedServiceProvider
        {
            const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
            readonly Func<Page, AlertArguments, Task<bool>> zeigeAlert = StandInDevice.ZeigeAlert;

            public object? GetService(Type serviceType) => services.GetService(serviceType);

            public object? GetKeyedService(Type serviceType, object? serviceKey)
                => AlertKey.Equals(serviceKey) ? zeigeAlert : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

            public object GetRequiredKeyedService(Type serviceType, object? serviceKey)
                => GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} with key {serviceKey}");
        }
    }

    /// <summary>The main thread's dispatcher, over Android's main looper.</summary>
    internal class LooperDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => !Looper.MainLooper!.IsCurrentThread;

        /// <summary>
        /// Returns this dispatcher for every thread, whereas MAUI on Android gives null for a
        /// thread that has no looper.
        /// </summary>
        public IDispatcher? GetForCurrentThread() => this;

        public bool Dispatch(Action action)
        {
            Looper.MainLooper!.Post(action);
            // Always true, unlike MAUI's Android dispatcher, which returns whether the post was
            // accepted; after Quit the stub's looper drops the action without telling the caller.
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new Timer(this);

        class Timer(LooperDispatcher dispatcher) : IDispatcherTimer
        {
            System.Threading.Timer? timer;

            public TimeSpan Interval { get; set; }

            public bool IsRepeating { get; set; } = true;

            public bool IsRunning => timer != null;

            public event EventHandler? Tick;

            public void Start()
            {
                Stop();
                timer = new System.Threading.Timer(_ => dispatcher.Dispatch(() =>
                {
                    if (!IsRepeating) Stop();
                    Tick?.Invoke(this, EventArgs.Empty);
                }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}

/// <summary>MAUI's Android Platform: the application context and the activity in front.</summary>
public static class Platform
{
    public static Android.Content.Context AppContext => Android.App.Application.Context;

    public static Android.App.Activity? CurrentActivity { get; internal set; }
}
