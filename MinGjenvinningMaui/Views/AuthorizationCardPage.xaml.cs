/*
 * Code-behind for a page whose constructor only builds its XAML-declared layout.
 */
namespace MinGjenvinningMaui.Views;

public partial class AuthorizationCardPage : ContentPage
{
	public AuthorizationCardPage()
	{
		InitializeComponent();
	}
}
