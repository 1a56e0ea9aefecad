// Stand-in for CommunityToolkit.Maui's toast: the device shows the text (here: prints it) and
// keeps it, so that tests can read what was shown.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast : IToast
    {
        static readonly List<string> shown = new();

        /// <summary>Every text shown so far, oldest first.</summary>
        public static IReadOnlyList<string> Shown { get { lock (shown) return shown.ToList(); } }

        string Text { get; init; } = "";

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
            => new Toast { Text = message };

        public Task Show(CancellationToken token = default)
        {
            lock (shown) shown.Add(Text);
            Console.WriteLine($"[toast] {Text}");
            return Task.CompletedTask;
        }
    }
}
