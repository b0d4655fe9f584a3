/*
 * Code-behind that does nothing beyond loading the page's XAML layout.
 */
namespace MinGjenvinningMaui.Views;

public partial class CardInvalidatedPage : ContentPage
{
    public CardInvalidatedPage()
    {
        InitializeComponent();
    }
}
