// Stand-in for CommunityToolkit.Maui (not served here): shows a registered popup as a modal page and returns the
// result it was closed with.
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;

namespace CommunityToolkit.Maui;

public interface IPopupService
{
    Task<object?> ShowPopupAsync<TViewModel>(Action<TViewModel>? onPresenting = null) where TViewModel : notnull;
}

public class PopupService(IServiceProvider services) : IPopupService
{
    internal static readonly Dictionary<Type, Type> PopupTypes = new();

    public async Task<object?> ShowPopupAsync<TViewModel>(Action<TViewModel>? onPresenting = null) where TViewModel : notnull
    {
        var viewModel = services.GetRequiredService<TViewModel>();
        onPresenting?.Invoke(viewModel);
        var popup = (Popup)ActivatorUtilities.CreateInstance(services, PopupTypes[typeof(TViewModel)], viewModel);
        var navigation = Microsoft.Maui.Controls.Application.Current!.Windows[0].Page!.Navigation;
        await navigation.PushModalAsync(popup, false);
        return await popup.Result;
    }
}
