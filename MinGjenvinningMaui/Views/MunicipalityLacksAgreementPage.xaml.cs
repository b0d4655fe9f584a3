/*
 * Code-behind whose only job is to load this page's XAML.
 */
namespace MinGjenvinningMaui.Views;

public partial class MunicipalityLacksAgreementPage : ContentPage
{
    public MunicipalityLacksAgreementPage()
    {
        InitializeComponent();
    }
}
