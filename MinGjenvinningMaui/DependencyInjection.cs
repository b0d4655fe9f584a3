/*
 * Registers presentation-layer singletons, including an OpenID Connect client whose sign-in runs
 * through an adapter over the platform web authenticator. The client calls the adapter with start
 * and end URLs. The adapter turns the authenticator's returned properties back into a callback URL
 * the client can parse, and it maps a dismissed login to a user-cancel result.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Services;
using MinGjenvinningMaui.Services.Dialog;
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.ViewModels;
using MinGjenvinningMaui.ViewModels.Popups;
using MinGjenvinningMaui.Views;
using MinGjenvinningMaui.Views.Popups;

namespace MinGjenvinningMaui;

public static class DependencyInjection
{
    public static IServiceCollection AddPresentationServices(this IServiceCollection services)
    {
        services.AddSingleton<IDialogService, DialogService>();
        // The authority comes from the IDPORTEN_AUTHORITY environment variable when it is set,
        // otherwise from the fixed default.
        var options = new OidcClientOptions
        {
            Authority = Environment.GetEnvironmentVariable("IDPORTEN_AUTHORITY") ?? "https://idporten.no",
            ClientId = "YOUR_IDPORTEN_CLIENT_ID",
            Scope = "openid profile",
            RedirectUri = "mingjenvinningapp://app-callback.example/callback",
            Browser = new MauiAuthenticationBrowser(),
        };
        // One client instance with these options is shared by every consumer for the app's
        // lifetime.
        services.AddSingleton(new OidcClient(options));
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddSingleton<IToastService, ToastService>();
        services.AddSingleton<IBrightnessService, BrightnessService>();
        
        return services;
    }
}

class MauiAuthenticationBrowser : IdentityModel.OidcClient.Browser.IBrowser
{
    public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
    {
        try
        {
            var result = await WebAuthenticator.Default.AuthenticateAsync(
                new Uri(options.StartUrl),
                new Uri(options.EndUrl));

            string mobileAppCallbackUrl = "mingjenvinningapp://app-callback.example/callback";
            // The returned properties are added to the callback URL as query parameters because
            // the client reads its response from a URL; for example, code=abc and state=xyz become
            // the callback URL followed by ?code=abc&state=xyz.
            var authResponse = new RequestUrl(mobileAppCallbackUrl).Create(new Parameters(result.Properties));

            return new BrowserResult
            {
                Response = authResponse,
                ResultType = BrowserResultType.Success
            };
        }
        catch (TaskCanceledException)
        {
            return new BrowserResult { ResultType = BrowserResultType.UserCancel };
        }
    }
}
