/*
 * Puts the app's dialogs on screen. The user guide and the confirm run as toolkit popups, chosen
 * by their view model type. The action sheet is shown on whatever page Shell has current. Each
 * call waits until the user answers.
 */
using CommunityToolkit.Maui;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.ViewModels.Popups;

namespace MinGjenvinningMaui.Services.Dialog;

internal class DialogService : IDialogService
{
    private readonly IPopupService _popupService;

    public DialogService(IPopupService popupService)
    {
        _popupService = popupService;
    }

    /// <summary>
    /// True only when the guide is accepted with "Godta"; closing it any other way is false.
    /// </summary>
    public async Task<bool> DisplayUserGuide()
    {
        return await _popupService.ShowPopupAsync<UserGuideDialogViewModel>() is true;
    }

    public async Task<bool> DisplayConfirm(string title, string message, string accept, string cancel)
    {
        // The lambda fills the popup's view model before it shows, so title, text and both button
        // labels come from the caller.
        var result = await _popupService.ShowPopupAsync<ButtonPopupViewModel>(viewModel =>
        {
            viewModel.TitleText = title;
            viewModel.BodyText = message;
            viewModel.ConfirmButtonText = accept;
            viewModel.CancelButtonText = cancel;
        });
        // Anything other than a boolean true, null included, counts as cancel.
        return result is true;
    }

    public async Task<string> DisplayActionSheet(string title, string cancel, string? destruction, params string[] buttons)
    {
        // Needs Shell.Current to have a current page. The result is the text of the tapped button.
        return await Shell.Current.CurrentPage.DisplayActionSheetAsync(title, cancel, destruction, buttons);
    }
}
