using System.Reflection;
using Android.OS;
using Android.Runtime;
using CommunityToolkit.Maui.Views;
using GALTEBEX.CheckInApp.ViewModels.Anmeldung;
using GALTEBEX.CheckInApp.ViewModels.Konfiguration;
using Portal;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALTEBEX.CheckInApp.Tests;

/// <summary>
/// The app, booted once per test run the way Android boots it, on its own main thread, with the
/// portal stand-in on a free loopback port and the device's folders in a temporary folder.
/// </summary>
public static class Geraet
{
    public static readonly string Ordner = Directory.CreateTempSubdirectory("galtebex-test").FullName;
    public static readonly string PortalUrl;
    public static readonly string Empfang = Path.Combine(Ordner, "empfang");
    public static readonly string DruckerOrdner = Path.Combine(Ordner, "drucker");

    static Geraet()
    {
        Environment.SetEnvironmentVariable("ANDROID_APP_DATA", Path.Combine(Ordner, "app"));
        Environment.SetEnvironmentVariable("ZEBRA_DRUCKER_ORDNER", DruckerOrdner);
        var portal = PortalServer.Erstelle(["--urls", "http://127.0.0.1:0", "--empfang", Empfang]);
        portal.StartAsync().Wait();
        PortalUrl = portal.Urls.First() + PortalServer.Basis;

        // The main thread touches no static of this class: it runs while the class is being set up.
        var activity = new TaskCompletionSource<MainActivity>();
        new Thread(() =>
        {
            Looper.PrepareMainLooper();
            new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
            var mainActivity = new MainActivity();
            mainActivity.PerformCreate(Android.App.Application.Context, null);
            activity.SetResult(mainActivity);
            Looper.Loop();
        }) { IsBackground = true }.Start();
        Activity = activity.Task.Result;
        angezeigt = Shell.CurrentState.Location.OriginalString;
        Shell.Navigated += (_, _) => angezeigt = Shell.CurrentState.Location.OriginalString;
    }

    static volatile string? angezeigt;

    public static readonly MainActivity Activity;

    public static Shell Shell => (Shell)Activity.Window.Page!;

    public static T Dienst<T>() where T : notnull => MauiApplication.Current.Services.GetRequiredService<T>();

    /// <summary>Runs on the app's main thread, as a tap does.</summary>
    public static Task<T> AufMain<T>(Func<Task<T>> aktion)
    {
        var ergebnis = new TaskCompletionSource<T>();
        Looper.MainLooper!.Post(async () =>
        {
            try { ergebnis.SetResult(await aktion()); }
            catch (Exception e) { ergebnis.SetException(e); }
        });
        return ergebnis.Task;
    }

    public static Task AufMain(Func<Task> aktion) => AufMain(async () => { await aktion(); return true; });

    public static Task AufMain(Action aktion) => AufMain(() => { aktion(); return Task.CompletedTask; });

    public static async Task<T> Warte<T>(Func<T?> wert, string worauf)
    {
        for (var i = 0; i < 500; i++)
        {
            if (wert() is { } w && !(w is bool b && !b)) return w;
            await Task.Delay(20);
        }
        throw new TimeoutException("Gewartet auf: " + worauf);
    }

    public static Task<TPopup> WartePopup<TPopup>() where TPopup : Popup
        => Warte(() => Popup.Open.OfType<TPopup>().LastOrDefault(), typeof(TPopup).Name);

    /// <summary>Waits until the page of this route is on the screen and done with its NavigatedTo.</summary>
    public static Task WarteSeite(string route) => Warte(() =>
        Shell.CurrentState?.Location.OriginalString == route && angezeigt == route
        && Shell.CurrentPage?.BindingContext is ViewModels.ViewModelBase { NavigatedToCommand.IsRunning: false },
        $"{route} (Stand {Shell.CurrentState?.Location}, angezeigt {angezeigt}, Seite {Shell.CurrentPage})");

    /// <summary>A tap on the label or element of the popup that shows this text.</summary>
    public static Task Tippe(Popup popup, string text) => AufMain(() =>
    {
        var element = popup.GetVisualTreeDescendants().OfType<View>()
            .First(v => v is Label l && l.Text == text || v is Button b && b.Text == text);
        if (element is Button button) button.SendClicked();
        else foreach (var tap in element.GestureRecognizers.OfType<TapGestureRecognizer>())
            typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(tap, [element, null]);
    });

    /// <summary>A new sample in the list, its detail page opened as a tap on the list entry does.</summary>
    public static async Task<ViewModels.ProbenDetail.ProbenDetailViewModel> OeffneNeueProbe(string bezeichnung)
    {
        var proben = Dienst<ViewModels.Proben.ProbenViewModel>();
        var probe = await AufMain(async () =>
        {
            var neu = new Models.ObservableModels.ObservableProbe(await Dienst<Services.Proben.IProbenService>().SpeichereProbeAsync(new Data.DataTransferObjects.Probe { Bezeichnung = bezeichnung }));
            proben.UngesendeteProben.Add(neu);
            return neu;
        });
        await AufMain(() => proben.GeheZuProbenDetailCommand.ExecuteAsync(probe));
        await WarteSeite("//Main/Probenerfassung/ProbenDetailView");
        return (ViewModels.ProbenDetail.ProbenDetailViewModel)Shell.CurrentPage.BindingContext;
    }

    public static async Task SpeichereUrl(string url)
    {
        var konfiguration = Dienst<KonfigurationViewModel>();
        await AufMain(async () =>
        {
            konfiguration.URL = url;
            await konfiguration.SpeichernCommand.ExecuteAsync(null);
        });
    }

    /// <summary>
    /// Logs in through the login page online; a dialog about the other user is answered with OK.
    /// frisch: on a device whose data were wiped first, as a change of user does.
    /// </summary>
    public static async Task Anmelden(string benutzer = "emuster", string kennwort = "Probe-2026", bool frisch = false)
    {
        StandInDevice.SetOnline(true);
        if (frisch)
            await AufMain(() => Dienst<Services.Anmeldung.IAnmeldungService>().LogoutAsync(true));
        await SpeichereUrl(PortalUrl);
        await AufMain(() => Shell.GoToAsync("//Anmeldung"));
        await WarteSeite("//Anmeldung");
        var anmeldung = Dienst<AnmeldungViewModel>();
        var login = AufMain(async () =>
        {
            anmeldung.Benutzername = benutzer;
            anmeldung.Kennwort = kennwort;
            await anmeldung.LoginCommand.ExecuteAsync(null);
        });
        while (!login.IsCompleted)
        {
            if (Popup.Open.OfType<Pages.Dialog.DialogPopup>().LastOrDefault() is { } dialog) await Tippe(dialog, "OK");
            await Task.Delay(20);
        }
        await login;
        await WarteSeite("//Main/Probenerfassung");
    }
}
