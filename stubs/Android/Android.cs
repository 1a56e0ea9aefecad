// Stand-in for the Android API (assembly Mono.Android): only the types and members the app's
// MainActivity, MainApplication, Konstanten, App.xaml.cs and Resource.Designer.cs call. The phone
// it describes: 1080 x 2340 px, density 2.625, status bar 63 px, navigation bar 126 px.
namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        /// <summary>
        /// Does nothing in this stub; on Android, disposing a Java object releases its handle to
        /// the Java peer.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    public interface IJavaObject
    {
    }

    public static class Extensions
    {
        public static T? JavaCast<T>(this IJavaObject? instance) where T : class, IJavaObject => (T?)instance;
    }
}

namespace Android.App
{
    using Android.Content;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool UsesCleartextTraffic { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application's context, set when the application is created.</summary>
        public static Context Context { get; private set; } = new Context();

        protected Application(IntPtr handle, Android.Runtime.JniHandleOwnership ownership)
        {
            Context = this;
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : ContextWrapper
    {
        /// <summary>What Android does to start an activity: attach its base context, then create it.</summary>
        public void PerformCreate(Context baseContext, Android.OS.Bundle? savedInstanceState)
        {
            AttachBaseContext(baseContext);
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
        }
    }
}

namespace Android.Content
{
    using Android.Content.Res;

    public class Context : Java.Lang.Object
    {
        public const string WindowService = "window";

        public virtual Resources Resources { get; } = new Resources(new Configuration());

        /// <summary>
        /// Only the window service exists in this stub; every other name gives null, where Android
        /// returns the named system service.
        /// </summary>
        public virtual Java.Lang.Object? GetSystemService(string name) => name == WindowService ? new Android.Views.WindowManager() : null;
    }

    public class ContextWrapper : Context
    {
        Context? baseContext;
        Configuration? overrideConfiguration;

        public override Resources Resources => overrideConfiguration != null
            ? new Resources(overrideConfiguration)
            : baseContext?.Resources ?? base.Resources;

        protected virtual void AttachBaseContext(Context @base) => baseContext = @base;

        /// <summary>As on Android, only allowed before the resources are first used, that is before AttachBaseContext.</summary>
        public void ApplyOverrideConfiguration(Configuration overrideConfiguration)
        {
            if (baseContext != null)
                throw new InvalidOperationException("Override configuration has already been set");
            this.overrideConfiguration = overrideConfiguration;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1 }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400,
        SmallestScreenSize = 0x800, Density = 0x1000
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public Configuration()
        {
        }

        /// <summary>
        /// Copies only the font scale, unlike Android, whose copy constructor copies every setting
        /// of the configuration.
        /// </summary>
        public Configuration(Configuration o) => FontScale = o.FontScale;

        public float FontScale { get; set; } = 1.3f;
    }

    public class Resources
    {
        // Ids of the two system dimensions the app looks up, and their sizes in px.
        static readonly Dictionary<string, (int Id, int Pixels)> dimensions = new()
        {
            ["status_bar_height"] = (0x01050000, 63),
            ["navigation_bar_height"] = (0x01050001, 126),
        };

        public Resources(Configuration configuration) => Configuration = configuration;

        public Configuration Configuration { get; }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new() { WidthPixels = 1080, HeightPixels = 2340 - 126 };

        public int GetIdentifier(string name, string defType, string defPackage)
            => defType == "dimen" && defPackage == "android" && dimensions.TryGetValue(name, out var d) ? d.Id : 0;

        /// <summary>
        /// An unknown id throws InvalidOperationException here, where Android throws
        /// Resources.NotFoundException.
        /// </summary>
        public int GetDimensionPixelSize(int id) => dimensions.Values.First(d => d.Id == id).Pixels;
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}

namespace Android.Views
{
    using Android.Util;

    public interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new();
    }

    public class Display
    {
        /// <summary>The area apps draw in: the screen less the navigation bar.</summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = 1080;
            outMetrics.HeightPixels = 2340 - 126;
        }

        public void GetRealMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = 1080;
            outMetrics.HeightPixels = 2340;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatDelegate
    {
        public const int ModeNightNo = 1;

        /// <summary>
        /// Only stored in this stub; in AppCompat, setting it also applies the night mode to
        /// running activities.
        /// </summary>
        public static int DefaultNightMode { get; set; } = -1;
    }

    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant
    {
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Lets the camera's photo type reach into Essentials (see Camera).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class IgnoresAccessChecksToAttribute(string assemblyName) : Attribute
    {
        public string AssemblyName { get; } = assemblyName;
    }
}
