// Stand-in for CommunityToolkit.Maui (not served here): a toast is handed to the host that draws the screen
// through Shown.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Toast
{
    /// <summary>
    /// Raised with each toast that is shown; the host shows its text.
    /// </summary>
    public static event Action<Toast>? Shown;

    public string Text { get; private init; } = string.Empty;

    public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
        => new() { Text = message };

    public Task Show(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        Shown?.Invoke(this);
        return Task.CompletedTask;
    }
}
