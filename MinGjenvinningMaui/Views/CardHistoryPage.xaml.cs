/*
 * Code-behind for the history page; it only loads the page's XAML.
 */
namespace MinGjenvinningMaui.Views;

public partial class CardHistoryPage : ContentPage
{
    public CardHistoryPage()
    {
        InitializeComponent();
    }
}
