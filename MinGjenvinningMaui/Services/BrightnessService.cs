using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.Services;

/// <summary>
/// Sets the screen brightness of the app's window, so that scanners read the QR code.
/// </summary>
internal class BrightnessService : IBrightnessService
{
    public void SetBrightness(float brightness)
    {
#if ANDROID
        SetWindowBrightness(brightness);
#endif
    }

    /// <summary>
    /// Hands the brightness back to the system setting.
    /// </summary>
    public void SetDefaultBrightness()
    {
#if ANDROID
        SetWindowBrightness(Android.Views.WindowManagerLayoutParams.BrightnessOverrideNone);
#endif
    }

#if ANDROID
    private static void SetWindowBrightness(float brightness)
    {
        var window = Platform.CurrentActivity?.Window;
        if (window == null)
        {
            return;
        }

        var attributes = window.Attributes!;
        attributes.ScreenBrightness = brightness;
        window.Attributes = attributes;
    }
#endif
}
