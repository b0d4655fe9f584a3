/*
 * Sets the app shell as the root page, then pins the light theme whatever the system setting.
 */
namespace MinGjenvinningMaui;

public partial class App : Microsoft.Maui.Controls.Application
{
    public App()
    {
        InitializeComponent();
        MainPage = new AppShell();

        UserAppTheme = AppTheme.Light;
    }
}
