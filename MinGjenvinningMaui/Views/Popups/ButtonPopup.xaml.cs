/*
 * Shows a popup bound to the given view model and closes it with a result of true on confirm or
 * false on dismiss, with five seconds allowed for each close.
 */
using CommunityToolkit.Maui.Views;
using MinGjenvinningMaui.ViewModels.Popups;

namespace MinGjenvinningMaui.Views.Popups;

public partial class ButtonPopup : Popup
{
    public ButtonPopup(ButtonPopupViewModel buttonPopupViewModel)
    {
        InitializeComponent();
        
        BindingContext = buttonPopupViewModel;
    }
    
    private async void OnConfirmClick(object? sender, EventArgs e)
    {
        var token = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        // The true passed here becomes the popup's result, so the code that opened it can tell a
        // confirm from a dismiss, which passes false.
        await CloseAsync(true, token.Token);
    }

    private async void OnClose(object? sender, EventArgs e)
    {
        var token = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        await CloseAsync(false, token.Token);
    }
}
