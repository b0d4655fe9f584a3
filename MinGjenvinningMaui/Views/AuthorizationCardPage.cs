namespace MinGjenvinningMaui.Views;

public partial class AuthorizationCardPage : global::Microsoft.Maui.Controls.ContentPage
{
	public AuthorizationCardPage()
	{
		// Loads the paired XAML; its bindings stay inactive until BindingContext is set.
		InitializeComponent();
	}
}
