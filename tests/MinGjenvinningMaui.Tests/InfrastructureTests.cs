/*
 * Tests the infrastructure layer without any screens. The database's round trip is checked on the
 * fixture's own database service. The cloud branch is chosen from a separate container built with
 * a given app version. Verifiser's caching and error mapping go through that factory's real
 * CloudService. The preferences wrapper is shown to treat a stored null as a value.
 */
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Domain;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using MinGjenvinningMaui.Infrastructure;
using MinGjenvinningMaui.Infrastructure.Common.Services;
using MinGjenvinningMaui.Infrastructure.Integrations.Utils;

namespace MinGjenvinningMaui.Tests;

/// <summary>
/// The database, the feature toggles and the web service calls, as AddInfrastructureServices wires them.
/// </summary>
public class InfrastructureTests
{
    [Fact]
    public void Database_StoresAndReadsBackTokenHolderAndCards()
    {
        var app = AppFixture.Fresh();
        var db = app.Database;
        // As on a fresh install: no card list stored yet.
        Assert.Null(app.Run(() => db.GetKortAsync("1")));

        app.Run(async () =>
        {
            // Saving a second token replaces the first, so reading back gives "b".
            await db.SaveTokenAsync(new Token { AccessToken = "a" });
            await db.SaveTokenAsync(new Token { AccessToken = "b" });
            await db.SaveKortdisponentAsync(new Kortdisponent { Fornavn = "Kari", Postnummer = 1337 });
            await db.SaveKortlisteAsync([new Kort { Kortnummer = "1" }, new Kort { Kortnummer = "2", Kortprofilnavn = "Før" }]);
            // Update finds the stored card by Kortnummer and overwrites it, so card 2 reads back
            // "Etter".
            await db.UpdateKortAsync(new Kort { Kortnummer = "2", Kortprofilnavn = "Etter" });
        });

        Assert.Equal("b", app.Run(() => db.GetTokenAsync()).AccessToken);
        Assert.Equal(1337, app.Run(() => db.GetKortdisponentAsync()).Postnummer);
        Assert.Equal(2, app.Run(() => db.GetKortlisteAsync()).Count);
        Assert.Equal("Etter", app.Run(() => db.GetKortAsync("2")).Kortprofilnavn);
        Assert.Null(app.Run(() => db.GetKortAsync("3")));
    }

    [Theory]
    [InlineData("9.0-mock", false, "FullstendigMock")]
    [InlineData("9.0-off", false, "CloudService")]
    [InlineData("9.0-expired", false, "CloudService")]
    [InlineData("8.0", false, "CloudService")]
    [InlineData("9.0-mock", true, "CloudService")]
    public void MockEnabledToggle_ChoosesTheCloudBranch(string appVersion, bool unreachable, string branch)
    {
        var app = AppFixture.Fresh();
        // A container of its own, built with the app version under test.
        var services = new ServiceCollection().AddInfrastructureServices(appVersion).BuildServiceProvider();
        try
        {
            // Port 1 on the local host refuses the connection, so the feature list cannot be
            // fetched.
            if (unreachable) Environment.SetEnvironmentVariable("MINGJENVINNING_URL", "http://127.0.0.1:1");
            var cloud = app.Run(() => services.GetRequiredService<IBranchFactory<ICloudService>>().Create());
            // By the rows, only "9.0-mock" with the service reachable gets FullstendigMock. The
            // other versions, and the same version with the service unreachable, all get
            // CloudService.
            Assert.Equal(branch, cloud.GetType().Name);
        }
        finally
        {
            Environment.SetEnvironmentVariable("MINGJENVINNING_URL", app.Url);
        }
    }

    [Fact]
    public void CloudService_Verifiser_AnswersACardNotGyldigFromItsCacheAndMapsFailures()
    {
        var app = AppFixture.Fresh();
        var token = app.SignedIn(AppFixture.Several);
        var clients = new List<HttpClient>();
        // ConfigureHttpClient collects every HttpClient the factory builds, so their headers can
        // be checked at the end.
        var services = new ServiceCollection().AddInfrastructureServices("1.0.0.0")
            .ConfigureHttpClientDefaults(b => b.ConfigureHttpClient(clients.Add)).BuildServiceProvider();
        var cloud = app.Run(() => services.GetRequiredService<IBranchFactory<ICloudService>>().Create());
        // A Pending card is not Gyldig, so its answer is cached.
        var pending = new Kort { Kortnummer = "4711-0001-2222-33333", Gyldighet = Gyldighet.Pending };

        var verified = app.Run(() => cloud.Verifiser(token.AccessToken, pending));

        // Within the minute, the same card is not sent again, so a dead token is never seen.
        Assert.Same(verified, app.Run(() => cloud.Verifiser("expired", pending)));
        var gyldig = new Kort { Kortnummer = pending.Kortnummer, Gyldighet = Gyldighet.Gyldig };
        // A Gyldig card is always sent, so the dead token reaches the service and comes back as
        // UnauthorizedAccessException.
        Assert.Throws<UnauthorizedAccessException>(() => app.Run(() => cloud.Verifiser("expired", gyldig)));
        // A number the service does not know gets 404, which surfaces as RequestProviderException.
        Assert.Throws<RequestProviderException>(() => app.Run(() => cloud.Verifiser(token.AccessToken, new Kort { Kortnummer = "finnes-ikke" })));
        // However many calls a client made, it asks for JSON once.
        Assert.NotEmpty(clients);
        Assert.All(clients, c => Assert.Single(c.DefaultRequestHeaders.Accept));
    }

    [Fact]
    public void PreferencesWrapper_AStoredNullReadsBackAsNull()
    {
        AppFixture.Fresh();
        var preferences = new PreferencesWrapper();

        // Null is stored as a value, not treated as a missing key.
        preferences.Set<List<string>>("tom", null);

        Assert.True(preferences.TryGet<List<string>>("tom", out var value));
        Assert.Null(value);
        Assert.Null(preferences.GetOrDefault<List<string>>("tom"));
        // The stored null wins over the fallback list.
        Assert.Null(preferences.Get<List<string>>("tom", ["standard"]));
    }
}
