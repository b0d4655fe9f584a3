/*
 * Code-behind whose constructor only builds the page from its XAML markup.
 */
namespace MinGjenvinningMaui.Views;

public partial class AuthorizationCardListPage
{
    public AuthorizationCardListPage()
    {
        InitializeComponent();
    }
}
