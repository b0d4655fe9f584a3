// Stand-in for CommunityToolkit.Maui (not served here): a popup is shown as a modal page over the current one.
namespace CommunityToolkit.Maui.Views;

public class Popup : ContentPage
{
    readonly TaskCompletionSource<object?> _result = new();

    internal Task<object?> Result => _result.Task;

    /// <summary>
    /// The colour behind the popup's content.
    /// </summary>
    public Color Color
    {
        get => BackgroundColor;
        set => BackgroundColor = value;
    }

    /// <summary>
    /// Closes the popup and hands the result to whoever showed it.
    /// </summary>
    public async Task CloseAsync(object? result = null, CancellationToken token = default)
    {
        if (Navigation.ModalStack.Contains(this))
        {
            await Navigation.PopModalAsync(false).WaitAsync(token);
        }
        _result.TrySetResult(result);
    }
}
