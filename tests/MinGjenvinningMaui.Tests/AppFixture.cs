using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MinGjenvinningMaui.Tests;

/// <summary>
/// The app as a user has it: the web service stand-in on 127.0.0.1 and the app built by MauiProgram in the
/// phone stand-in, shared by all tests, which run one at a time.
/// </summary>
public sealed class AppFixture
{
    public const string Several = "01010112345", One = "02020223456", None = "03030334567", Blocked = "04040445678";

    static AppFixture? _instance;
    public string Url { get; }
    public Phone.Phone Phone { get; }
    public IServiceProvider Services => Phone.App.Services;
    public IDatabaseService Database => Services.GetRequiredService<IDatabaseService>();

    [ModuleInitializer]
    internal static void KeepDatabaseOutOfTheUsersFolder()
        => Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("mingjenvinning-tests").FullName);

    AppFixture()
    {
        // The shipped people, with toggles that turn the mocks on for one version only.
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
        data["features"] = JsonNode.Parse("""
            [ { "name": "MockEnabled", "isEnabled": true, "endDate": "2099-01-01T00:00:00", "appVersion": "9.0-mock" },
              { "name": "MockEnabled", "isEnabled": true, "endDate": "2001-01-01T00:00:00", "appVersion": "9.0-expired" },
              { "name": "MockEnabled", "isEnabled": false, "endDate": "2099-01-01T00:00:00", "appVersion": "9.0-off" } ]
            """);
        var dataFile = Path.GetTempFileName();
        File.WriteAllText(dataFile, data.ToJsonString());
        var service = MinGjenvinningService.Service.Create(dataFile, ["--urls", "http://127.0.0.1:0"]);
        service.StartAsync().GetAwaiter().GetResult();
        Url = service.Urls.First();
        Environment.SetEnvironmentVariable("MINGJENVINNING_URL", Url);
        Environment.SetEnvironmentVariable("IDPORTEN_AUTHORITY", Url + "/idporten");
        Phone = global::Phone.Phone.Start(_ => { });
    }

    /// <summary>
    /// The app on its front page, signed out, with nothing stored and nothing shown.
    /// </summary>
    public static AppFixture Fresh()
    {
        var app = _instance ??= new AppFixture();
        var window = app.Phone.Window;
        app.Phone.Ui.RunUntilIdle();
        while (window.Navigation.ModalStack.Count > 0)
        {
            _ = window.Navigation.PopModalAsync(false);
            app.Phone.Ui.RunUntilIdle();
        }
        app.Run(async () =>
        {
            await app.Database.DeleteAllTokensAsync();
            await app.Database.DeleteAllKortdisponentAsync();
            await app.Database.DeleteKortReposytoryAsync();
            await Shell.Current.GoToAsync("//FrontPage");
        });
        app.Phone.Shown.Clear();
        return app;
    }

    /// <summary>
    /// Runs app code on the phone's UI thread until it and what it started are done.
    /// </summary>
    public T Run<T>(Func<Task<T>> action)
    {
        Phone.Ui.RunUntilIdle(0);
        var task = action();
        Phone.Ui.RunUntilIdle();
        return task.GetAwaiter().GetResult();
    }

    public void Run(Func<Task> action) => Run(async () => { await action(); return true; });

    /// <summary>
    /// Signs in on the front page as a user does: the guide accepted, the person id typed into ID-porten.
    /// </summary>
    public void LogIn(string personnummer)
    {
        Phone.Tap("Logg inn med ID-porten");
        Phone.Tap("Godta");
        Phone.Answer(personnummer);
    }

    /// <summary>
    /// Stores what a sign-in as this person stores, without the screens.
    /// </summary>
    public Token SignedIn(string personnummer)
    {
        LogIn(personnummer);
        return Run(() => Database.GetTokenAsync());
    }

    public string Screen => Phone.Screen();

    public T PageModel<T>() => (T)Phone.CurrentPage.BindingContext;

    /// <summary>
    /// A card from the web service's data, stored as a sign-in would store it.
    /// </summary>
    public Kort StoredCard(string personnummer, string kortnummer, Action<Kort>? change = null)
    {
        var token = SignedIn(personnummer);
        var cloud = Run(() => Services.GetRequiredService<MinGjenvinningMaui.Domain.IBranchFactory<ICloudService>>().Create());
        var list = Run(() => cloud.Opprett(token.AccessToken));
        var kort = list.Kortliste!.First(k => k.Kortnummer == kortnummer);
        change?.Invoke(kort);
        Run(() => Database.SaveKortlisteAsync([kort]));
        return kort;
    }
}
