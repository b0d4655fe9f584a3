/*
 * Community Toolkit popup that binds its injected view model and closes with result true on
 * confirm or false on close.
 */
using MinGjenvinningMaui.ViewModels.Popups;

namespace MinGjenvinningMaui.Views;

using CommunityToolkit.Maui.Views;

public partial class UserGuideDialog : Popup
{
	public UserGuideDialog(UserGuideDialogViewModel userGuideDialogViewModel)
	{
		InitializeComponent();
		BindingContext = userGuideDialogViewModel;
	}

	private async void OnConfirmClick(object sender, EventArgs e)
	{
		// The token cancels after five seconds, bounding how long the close may wait.
		var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
		await CloseAsync(true, cancellationTokenSource.Token);
	}

	private async void OnClose(object sender, EventArgs e)
	{
		var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
		// Returning false lets the caller tell a dismissal apart from a confirm.
		await CloseAsync(false, cancellationTokenSource.Token);
	}
}
