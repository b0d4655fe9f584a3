using Android.App;
using Android.Runtime;

namespace MinGjenvinningMaui;

/// <summary>
/// The Android start: the platform creates this application, which builds the app.
/// </summary>
[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
