// Stand-in for the phone's platform services, which MAUI leaves unimplemented on plain net10.0: a dispatcher
// over one UI thread, preferences, app info, the launcher, the display and the sign-in browser.
using System.Collections.Concurrent;
using System.Diagnostics.Metrics;
using System.Reflection;
using Microsoft.Maui.Dispatching;

namespace Phone;

/// <summary>
/// The UI thread: one queue of work, run by whoever pumps it.
/// </summary>
public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly MeterListener _requests = new();
    int _openRequests;
    public Thread Thread { get; private set; } = Thread.CurrentThread;

    /// <summary>
    /// Counts the web requests that are waiting for their answer: they are work in progress, but not queued.
    /// </summary>
    public UiThread()
    {
        _requests.InstrumentPublished = (instrument, listener) =>
        {
            if (instrument is { Meter.Name: "System.Net.Http", Name: "http.client.active_requests" })
                listener.EnableMeasurementEvents(instrument);
        };
        _requests.SetMeasurementEventCallback<long>((_, change, _, _) => Interlocked.Add(ref _openRequests, (int)change));
        _requests.Start();
    }

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add(() => d(state));
    public override void Send(SendOrPostCallback d, object? state) => d(state);
    public bool Dispatch(Action action) { _queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The app starts no timers");
    public bool IsDispatchRequired => Thread.CurrentThread != Thread;
    public IDispatcher? GetForCurrentThread() => this;

    /// <summary>
    /// Runs queued work until none has come for the quiet time while no web request is open, or the limit has
    /// passed.
    /// </summary>
    public void RunUntilIdle(int quietMilliseconds = 400, int limitMilliseconds = 60000)
        => Run(quietMilliseconds, limitMilliseconds, null);

    /// <summary>
    /// Runs queued work until the app has reached the state, or the limit has passed.
    /// </summary>
    public void RunUntil(Func<bool> reached, int limitMilliseconds = 60000) => Run(100, limitMilliseconds, reached);

    void Run(int quietMilliseconds, int limitMilliseconds, Func<bool>? reached)
    {
        Thread = Thread.CurrentThread;
        SetSynchronizationContext(this);
        var limit = DateTime.UtcNow.AddMilliseconds(limitMilliseconds);
        while (DateTime.UtcNow < limit && reached?.Invoke() != true)
        {
            if (_queue.TryTake(out var action, quietMilliseconds))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // On a phone this would end the app; here it is shown and the app goes on.
                    Console.Error.WriteLine($"[feil i appen] {e}");
                }
            }
            else if (reached == null && ThreadPool.PendingWorkItemCount == 0 && Volatile.Read(ref _openRequests) == 0)
            {
                return;
            }
        }
    }
}

class PhonePreferences : IPreferences
{
    readonly ConcurrentDictionary<string, object?> _values = new();
    static string Key(string key, string? sharedName) => $"{sharedName}/{key}";
    public bool ContainsKey(string key, string? sharedName = null) => _values.ContainsKey(Key(key, sharedName));
    public void Remove(string key, string? sharedName = null) => _values.TryRemove(Key(key, sharedName), out _);
    public void Clear(string? sharedName = null) => _values.Clear();
    public void Set<T>(string key, T value, string? sharedName = null) => _values[Key(key, sharedName)] = value;
    public T Get<T>(string key, T defaultValue, string? sharedName = null)
        => _values.TryGetValue(Key(key, sharedName), out var value) && value is T typed ? typed : defaultValue;
}

class PhoneAppInfo : IAppInfo
{
    static readonly AssemblyName App = typeof(MinGjenvinningMaui.App).Assembly.GetName();
    public string PackageName => "mingjenvinning.app";
    public string Name => App.Name!;
    public string VersionString => App.Version!.ToString();
    public Version Version => App.Version!;
    public string BuildString => App.Version!.Build.ToString();
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

class PhoneLauncher(Action<string> show) : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { show($"[lenke åpnet] {uri}"); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

class PhoneDisplay(Action<string> show) : IDeviceDisplay
{
    bool _keepScreenOn;
    public bool KeepScreenOn
    {
        get => _keepScreenOn;
        set { if (value != _keepScreenOn) show($"[skjermen holdes på: {value}]"); _keepScreenOn = value; }
    }
    public DisplayInfo MainDisplayInfo => new(1080, 2400, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

/// <summary>
/// The sign-in browser: asks the user for the personal id number, sends it to the sign-in page and hands the
/// callback's values back to the app.
/// </summary>
class PhoneBrowser(Func<string, Task<string>> ask) : IWebAuthenticator
{
    static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false });

    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options)
        => AuthenticateAsync(options, CancellationToken.None);

    public async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options, CancellationToken cancellationToken)
    {
        var pid = (await ask("ID-porten: skriv fødselsnummer (tom linje avbryter)")).Trim();
        if (pid.Length == 0)
        {
            throw new TaskCanceledException();
        }

        using var response = await Http.GetAsync($"{options.Url}&pid={Uri.EscapeDataString(pid)}", cancellationToken);
        var callback = response.Headers.Location ?? throw new TaskCanceledException();
        return new WebAuthenticatorResult(callback);
    }
}

/// <summary>
/// The named font sizes (Body, Small, …) in points, as the platform's text styles give them.
/// </summary>
class PhoneFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro or NamedSize.Caption => 12,
        NamedSize.Small => 14,
        NamedSize.Large or NamedSize.Title => 22,
        NamedSize.Header => 14,
        NamedSize.Subtitle => 16,
        _ => 16,
    };
}

static class Devices
{
    /// <summary>
    /// Fills MAUI's platform slots, which a real platform fills at start.
    /// </summary>
    public static void Install(UiThread ui, Action<string> show, Func<string, Task<string>> ask)
    {
        SynchronizationContext.SetSynchronizationContext(ui);
        DispatcherProvider.SetCurrent(ui);
        DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, PhoneFontSizes>();
        SetSlot(typeof(Preferences), "SetDefault", new PhonePreferences());
        SetSlot(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        SetSlot(typeof(Launcher), "SetDefault", new PhoneLauncher(show));
        SetSlot(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay(show));
        SetSlot(typeof(WebAuthenticator), "SetDefault", new PhoneBrowser(ask));
    }

    static void SetSlot(Type type, string method, object value)
        => type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [value]);
}
