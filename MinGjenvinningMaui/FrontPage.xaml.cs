/*
 * Defines a MAUI content page whose constructor only builds its XAML-declared components.
 */
using CommunityToolkit.Maui.Converters;
using MinGjenvinningMaui.ViewModels;

namespace MinGjenvinningMaui;

public partial class FrontPage : ContentPage
{
    public FrontPage()
    {
        InitializeComponent();
    }
}
