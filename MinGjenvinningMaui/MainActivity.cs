/*
 * Declares the Android launcher activity with the splash theme; single-top launch reuses the
 * instance already on top, and the listed configuration changes are handled without recreating it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace MinGjenvinningMaui;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
}
