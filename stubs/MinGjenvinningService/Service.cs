// Stand-in for the app's web service and, under /idporten, a plain ID-porten stand-in: no password, no
// signature. State lives in memory and is computed from the data file and the requests.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using MinGjenvinningMaui.Domain.Models;

namespace MinGjenvinningService;

public class Data
{
    public List<FeatureToggle> Features { get; set; } = [];
    public List<Person> Personer { get; set; } = [];
}

public record FeatureToggle(string Name, bool IsEnabled, DateTime EndDate, string AppVersion);

/// <summary>
/// A person known to ID-porten, with a card holder and cards. A blocked card is still listed as it was
/// fetched, but its validation fails.
/// </summary>
public class Person
{
    public string Personnummer { get; set; } = string.Empty;
    public Kortdisponent Kortdisponent { get; set; } = new();
    public List<Kort> Kortliste { get; set; } = [];
    public List<string> SperredeKort { get; set; } = [];

    public Gyldighet GyldighetAv(Kort kort) => SperredeKort.Contains(kort.Kortnummer) ? Gyldighet.Ugyldig : kort.Gyldighet;
}

public static class Service
{
    static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() }
    };

    public static WebApplication Create(string dataFile, string[] args)
    {
        var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), JsonOptions)!;
        var codes = new ConcurrentDictionary<string, (string Pid, string? Nonce)>();

        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
        var app = builder.Build();

        Person? Bearer(HttpRequest request, Func<string, Person?> find)
        {
            var header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") ? find(header["Bearer ".Length..]) : null;
        }
        // An access token names its person after a fresh random part, so a signed-in app stays signed in when
        // this service restarts.
        Person? ByAccessToken(HttpRequest request)
            => Bearer(request, t => t.Split('.') is [{ Length: 32 }, var pid] ? data.Personer.FirstOrDefault(p => p.Personnummer == pid) : null);

        app.MapGet("/api/Features", () => data.Features);

        app.MapGet("/api/Abonnementstjener/Auth", (HttpRequest request) =>
        {
            var person = Bearer(request, idToken => data.Personer.FirstOrDefault(p => p.Personnummer == SubjectOf(idToken)));
            if (person == null) return Results.Unauthorized();
            return Results.Json($"{Guid.NewGuid():N}.{person.Personnummer}");
        });

        app.MapGet("/api/Abonnementstjener/Opprett", (HttpRequest request) =>
        {
            var person = ByAccessToken(request);
            return person == null
                ? Results.Unauthorized()
                : Results.Json(new KortdisponentKortliste { Kortdisponent = person.Kortdisponent, Kortliste = person.Kortliste }, JsonOptions);
        });

        app.MapPost("/api/Abonnementstjener/Verifiser", async (HttpRequest request) =>
        {
            var person = ByAccessToken(request);
            if (person == null) return Results.Unauthorized();
            var sent = await JsonSerializer.DeserializeAsync<Kort>(request.Body, JsonOptions);
            var kort = person.Kortliste.FirstOrDefault(k => k.Kortnummer == sent?.Kortnummer);
            if (kort == null) return Results.NotFound("Ukjent kort");
            var verifisert = JsonSerializer.Deserialize<Kort>(JsonSerializer.Serialize(kort, JsonOptions), JsonOptions)!;
            verifisert.Gyldighet = person.GyldighetAv(kort);
            return Results.Json(verifisert, JsonOptions);
        });

        app.MapGet("/api/Abonnementstjener/Valider/{kortnummer}", (HttpRequest request, string kortnummer) =>
        {
            var person = ByAccessToken(request);
            if (person == null) return Results.Unauthorized();
            var kort = person.Kortliste.FirstOrDefault(k => k.Kortnummer == kortnummer);
            return kort == null ? Results.NotFound("Ukjent kort") : Results.Json(person.GyldighetAv(kort), JsonOptions);
        });

        // ID-porten stand-in: just enough of OpenID Connect's code flow for OidcClient.
        string Authority(HttpRequest request) => $"{request.Scheme}://{request.Host}/idporten";

        app.MapGet("/idporten/.well-known/openid-configuration", (HttpRequest request) =>
        {
            var authority = Authority(request);
            // Advertises unsigned ID tokens with alg none, and the jwks endpoint below lists no
            // keys. ID-porten signs its ID tokens and publishes the keys to check them.
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = authority,
                ["authorization_endpoint"] = authority + "/authorize",
                ["token_endpoint"] = authority + "/token",
                ["userinfo_endpoint"] = authority + "/userinfo",
                ["jwks_uri"] = authority + "/jwks",
                ["response_types_supported"] = new[] { "code" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "none" },
            });
        });

        app.MapGet("/idporten/jwks", () => Results.Json(new { keys = Array.Empty<object>() }));

        // The browser stand-in adds the person id ("pid") that a real user would sign in with. ID-porten knows
        // every person; whether the web service knows them is its own matter.
        app.MapGet("/idporten/authorize", (string redirect_uri, string? state, string? nonce, string pid) =>
        {
            // A code is issued at once for whatever pid the request names, with no sign-in and no
            // check of the client or redirect_uri. ID-porten authenticates the user before it
            // redirects back with a code.
            var code = Guid.NewGuid().ToString("N");
            codes[code] = (pid, nonce);
            return Results.Redirect($"{redirect_uri}?code={code}&state={Uri.EscapeDataString(state ?? "")}");
        });

        app.MapPost("/idporten/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            // Only the code is checked, and it works once. The PKCE verifier, redirect_uri and
            // client in the form are ignored, though ID-porten verifies them before it issues
            // tokens.
            if (!codes.TryRemove(form["code"].ToString(), out var grant))
                return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new Dictionary<string, object?>
            {
                ["iss"] = Authority(request), ["aud"] = form["client_id"].ToString(), ["sub"] = grant.Pid,
                ["pid"] = grant.Pid, ["iat"] = now, ["exp"] = now + 3600, ["nonce"] = grant.Nonce,
            };
            return Results.Json(new Dictionary<string, object>
            {
                ["id_token"] = $"{Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}")}.{Base64Url(JsonSerializer.Serialize(claims))}.",
                ["access_token"] = "idporten-" + grant.Pid,
                ["token_type"] = "Bearer",
                ["expires_in"] = 3600,
            });
        });

        app.MapGet("/idporten/userinfo", (HttpRequest request) =>
        {
            var header = request.Headers.Authorization.ToString();
            // Any bearer value after "idporten-" is taken as the person id. ID-porten's userinfo
            // accepts only an access token it issued.
            if (!header.StartsWith("Bearer idporten-")) return Results.Unauthorized();
            var pid = header["Bearer idporten-".Length..];
            return Results.Json(new { sub = pid, pid });
        });

        return app;
    }

    static string Base64Url(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// The "sub" claim of an unsigned ID token, or null when the token can't be read.
    /// </summary>
    static string? SubjectOf(string idToken)
    {
        try
        {
            var payload = idToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var json = JsonDocument.Parse(Convert.FromBase64String(payload));
            return json.RootElement.GetProperty("sub").GetString();
        }
        catch (Exception)
        {
            return null;
        }
    }
}
