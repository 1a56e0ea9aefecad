// Stand-in for CommunityToolkit.Maui's Popup: shown over a page (parented to it), kept among the
// open popups (newest last) until Close, which ends the task that ShowPopupAsync returned.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    static readonly List<Popup> open = new();
    readonly TaskCompletionSource<object?> result = new();
    bool closed;

    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
        BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    /// <summary>The popups on the screen, newest last.</summary>
    public static IReadOnlyList<Popup> Open { get { lock (open) return open.ToList(); } }

    public bool CanBeDismissedByTappingOutsideOfPopup
    {
        get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
        set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
    }

    /// <summary>
    /// Only stored, like CanBeDismissedByTappingOutsideOfPopup: no tap outside ever happens here,
    /// so the popup closes only through Close, unlike in the toolkit.
    /// </summary>
    public object? ResultWhenUserTapsOutsideOfPopup { get; set; }

    internal Task<object?> Result => result.Task;

    public void Close(object? result = null)
    {
        lock (open)
        {
            closed = true;
            open.Remove(this);
        }
        this.result.TrySetResult(result);
    }

    internal void Show(Page page)
    {
        lock (open)
        {
            if (closed) return;
            Parent = page;
            open.Add(this);
        }
        var texts = this.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t));
        Console.WriteLine($"[popup] {GetType().Name}: {string.Join(" | ", texts)}");
    }
}

public static class PopupExtensions
{
    public static void ShowPopup(this Page page, Popup popup) => popup.Show(page);

    public static Task<object?> ShowPopupAsync(this Page page, Popup popup)
    {
        popup.Show(page);
        return popup.Result;
    }
}
