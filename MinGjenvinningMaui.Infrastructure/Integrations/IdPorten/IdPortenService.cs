/*
 * Runs an interactive OpenID Connect login through the injected OidcClient and returns only the
 * identity token, or null when the login reports an error. Before each login it switches off
 * endpoint validation of the discovery document on the client's shared options.
 */
using IdentityModel.OidcClient;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Infrastructure.Integrations.IdPorten.Dtos;

namespace MinGjenvinningMaui.Infrastructure.Integrations.IdPorten;

internal class IdPortenService : IIdPortenService
{
    OidcClient oidcClient;

    public IdPortenService(OidcClient client) 
    {
        oidcClient = client;
    }

    public async Task<string?> LogInAsync()
    {
        oidcClient.Options.Policy.Discovery.ValidateEndpoints = false;

        LoginResult result = await oidcClient.LoginAsync(new LoginRequest());
        if (result.IsError)
        {
            return null;
        }

        var tokenHolder = new IdPortenTokens()
        {
            IdToken = result.IdentityToken,
            AccessToken = result.AccessToken,
            RefreshToken = result.RefreshToken
        };

        return tokenHolder.IdToken;
    }
}
