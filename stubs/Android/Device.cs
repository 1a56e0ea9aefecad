// Stand-in for the phone's side of MAUI Essentials: network, app data folder (environment
// variable ANDROID_APP_DATA, else ~/.galtebex-checkin), secure storage (a file in it), app version,
// display, browser (prints the address), camera (copies the image file it is pointed at) and the
// alert dialogs. Registered through Essentials' internal setters before the app is created.
using System.Reflection;
using System.Reflection.Emit;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui;

public static class StandInDevice
{
    static readonly Network network = new();
    static readonly Camera camera = new();
    static readonly List<string> opened = new();
    static readonly List<AlertArguments> alerts = new();

    /// <summary>The addresses the browser opened, oldest first.</summary>
    public static IReadOnlyList<string> OpenedAddresses { get { lock (opened) return opened.ToList(); } }

    /// <summary>The alerts on the screen, newest last.</summary>
    public static IReadOnlyList<AlertArguments> Alerts { get { lock (alerts) return alerts.ToList(); } }

    public static void SetOnline(bool online) => network.SetOnline(online);

    /// <summary>Points the camera at an image file; null: the next capture is cancelled.</summary>
    public static void PointCameraAt(string? imagePath) => camera.ImagePath = imagePath;

    /// <summary>Taps a button of the newest alert: true for accept, false for cancel.</summary>
    public static void AnswerAlert(bool accept)
    {
        AlertArguments alert;
        lock (alerts)
        {
            alert = alerts[^1];
            alerts.RemoveAt(alerts.Count - 1);
        }
        alert.SetResult(accept);
    }

    internal static Task<bool> ZeigeAlert(Page page, AlertArguments alert)
    {
        lock (alerts) alerts.Add(alert);
        Console.WriteLine($"[alert] {alert.Title}: {alert.Message} [{alert.Cancel}] [{alert.Accept}]");
        return alert.Result.Task;
    }

    internal static void Register()
    {
        var dispatcher = new LooperDispatcher();
        DispatcherProvider.SetCurrent(dispatcher);
        var appData = Environment.GetEnvironmentVariable("ANDROID_APP_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".galtebex-checkin");
        Setze(typeof(Connectivity), "SetCurrent", network);
        Setze(typeof(FileSystem), "SetCurrent", new AppFileSystem(appData));
        Setze(typeof(AppInfo), "SetCurrent", new AppVersion());
        Setze(typeof(DeviceDisplay), "SetCurrent", new Display());
        Setze(typeof(SecureStorage), "SetDefault", new Storage(Path.Combine(appData, "secure-storage.json")));
        Setze(typeof(Browser), "SetDefault", new ExternalBrowser());
        Setze(typeof(MediaPicker), "SetDefault", camera);
    }

    static void Setze(Type api, string setter, object implementation)
        => api.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, new[] { implementation });

    class Network : IConnectivity
    {
        public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        /// <summary>
        /// Reports WiFi even after SetOnline(false), where MAUI reports the phone's actual
        /// connection types.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };

        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

        public void SetOnline(bool online)
        {
            NetworkAccess = online ? NetworkAccess.Internet : NetworkAccess.None;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }
    }

    class AppFileSystem(string appData) : IFileSystem
    {
        public string AppDataDirectory { get; } = Directory.CreateDirectory(appData).FullName;

        public string CacheDirectory { get; } = Directory.CreateDirectory(Path.Combine(appData, "cache")).FullName;

        /// <summary>
        /// Every name throws here, before any task exists; MAUI opens files packaged with the app.
        /// </summary>
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);

        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    class AppVersion : IAppInfo
    {
        static readonly System.Reflection.Assembly app = System.Reflection.Assembly.GetEntryAssembly() is { } entry && entry.GetName().Name == "GALTEBEX.CheckInApp"
            ? entry
            : AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "GALTEBEX.CheckInApp");

        public string PackageName => "GALTEBEX.CheckInApp";
        public string Name => "GALTEBEX.CheckInApp";
        public Version Version => app.GetName().Version!;
        public string VersionString => $"{Version.Major}.{Version.Minor}";
        public string BuildString => Version.Build.ToString();
        /// <summary>
        /// Always light in this stub, where MAUI reports the theme the system asks for.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        /// <summary>
        /// Does nothing here; MAUI opens the app's settings page.
        /// </summary>
        public void ShowSettingsUI()
        {
        }
    }

    class Display : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }

        public DisplayInfo MainDisplayInfo { get; } = new(1080, 2340, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

        /// <summary>The stand-in phone is never turned or resized.</summary>
        public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
    }

    /// <summary>
    /// Keeps values as plain JSON text in one file and reads and rewrites all of it on each call;
    /// MAUI's Android storage keeps them encrypted.
    /// </summary>
    class Storage(string datei) : ISecureStorage
    {
        Dictionary<string, string> Lese() => File.Exists(datei) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(datei))! : new();

        void Schreibe(Dictionary<string, string> werte) => File.WriteAllText(datei, JsonSerializer.Serialize(werte));

        public Task<string?> GetAsync(string key) => Task.FromResult(Lese().GetValueOrDefault(key));

        public Task SetAsync(string key, string value)
        {
            var werte = Lese();
            werte[key] = value;
            Schreibe(werte);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var werte = Lese();
            var entfernt = werte.Remove(key);
            Schreibe(werte);
            return entfernt;
        }

        public void RemoveAll() => Schreibe(new());
    }

    class ExternalBrowser : IBrowser
    {
        /// <summary>
        /// Only records and prints the address and answers true; nothing is opened, unlike MAUI,
        /// which starts a browser.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            lock (opened) opened.Add(uri.ToString());
            Console.WriteLine($"[browser] {uri}");
            return Task.FromResult(true);
        }
    }

    public class Camera : IMediaPicker
    {
        public string? ImagePath { get; set; }

        public bool IsCaptureSupported => true;

        public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null)
        {
            if (ImagePath == null) return Task.FromResult<FileResult?>(null);
            var ziel = Path.Combine(FileSystem.Current.CacheDirectory, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}.jpg");
            File.Copy(ImagePath, ziel, true);
            return Task.FromResult<FileResult?>((FileResult)Activator.CreateInstance(FotoTyp.Value, ziel)!);
        }

        public static Task<Stream> OeffneFoto(string pfad) => Task.FromResult<Stream>(File.OpenRead(pfad));

        /// <summary>
        /// Essentials' FileResult reads its file through a platform method that its net10.0 build
        /// leaves unimplemented: the camera's photos are of a subclass made here that opens the file.
        /// </summary>
        static readonly Lazy<Type> FotoTyp = new(() =>
        {
            var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("StandInKamera"), AssemblyBuilderAccess.Run);
            assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(System.Runtime.CompilerServices.IgnoresAccessChecksToAttribute).GetConstructor([typeof(string)])!, ["Microsoft.Maui.Essentials"]));
            var typ = assembly.DefineDynamicModule("StandInKamera").DefineType("Foto", TypeAttributes.Public | TypeAttributes.Class, typeof(FileResult));
            var il = typ.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, [typeof(string)]).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, typeof(FileResult).GetConstructor([typeof(string)])!);
            il.Emit(OpCodes.Ret);
            var oeffnen = typ.DefineMethod("PlatformOpenReadAsync", MethodAttributes.Assembly | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(Task<Stream>), Type.EmptyTypes);
            il = oeffnen.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(FileBase).GetProperty(nameof(FileBase.FullPath))!.GetMethod!);
            il.Emit(OpCodes.Call, typeof(Camera).GetMethod(nameof(OeffneFoto))!);
            il.Emit(OpCodes.Ret);
            typ.DefineMethodOverride(oeffnen, typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic)!);
            return typ.CreateType();
        });

        /// <summary>
        /// Picking from the gallery throws NotSupportedException in this stub, where MAUI opens the
        /// picker.
        /// </summary>
        public Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => throw new NotSupportedException();
        public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) => throw new NotSupportedException();
        public Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => throw new NotSupportedException();
        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) => throw new NotSupportedException();
        public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => throw new NotSupportedException();
    }
}
