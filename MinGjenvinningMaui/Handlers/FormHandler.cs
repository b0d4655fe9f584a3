using Microsoft.Maui.Handlers;
#if ANDROID
using Microsoft.Maui.Platform;
#endif

namespace MinGjenvinningMaui.Handlers;

public static class FormHandler
{
    /// <summary>
    /// Maps every entry so that the platform draws it without its underline or border.
    /// </summary>
    public static void RemoveBorders()
    {
        EntryHandler.Mapper.AppendToMapping("Borderless", (handler, view) =>
        {
#if ANDROID
            handler.PlatformView.BackgroundTintList =
                Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
#endif
        });
    }
}
