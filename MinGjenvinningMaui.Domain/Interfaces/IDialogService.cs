/*
 * Declares the popups that view models await: the user guide, a yes/no confirm, and an action
 * sheet that returns the chosen button.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface IDialogService
{
    Task<bool> DisplayUserGuide();
    Task<bool> DisplayConfirm(string title, string message, string accept, string cancel);
    Task<string> DisplayActionSheet(string title, string cancel, string? destruction, params string[] buttons);
}
