/*
 * Calls the MinGjenvinning subscription API endpoints under the configured base URL, passing the
 * caller's token to the request provider on every call. Auth exchanges an ID-porten token for an
 * access token, which Opprett, Valider and Verifiser then send. Verified cards are kept for one
 * minute in a cache keyed by card number and shared by all instances.
 */
using Microsoft.Extensions.Caching.Memory;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Domain.Models;
using MinGjenvinningMaui.Infrastructure.Configuration;
using MinGjenvinningMaui.Infrastructure.Integrations.Utils;

namespace MinGjenvinningMaui.Infrastructure.Integrations.MinGjenvinning;

internal class CloudService : ICloudService
{
    IRequestProvider _requestProvider;
    IAppSettings _appSettings;
    readonly TimeSpan _cacheDuration;

    public CloudService(IRequestProvider _requestProvider, IAppSettings _appSettings)
    {
        this._requestProvider = _requestProvider;
        this._appSettings = _appSettings;
        _cacheDuration = TimeSpan.FromMinutes(1);
    }

    public async Task<Kort?> Verifiser(string accessToken, Kort kort)
    {
        // A card whose Gyldighet isn't Gyldig is answered from the cache when a verified copy
        // under its number is still there, while a Gyldig card always goes to the server. For
        // example, verifying the same invalid card twice within a minute sends one request.
        if (kort.Gyldighet != Gyldighet.Gyldig && _cache.TryGetValue<Kort>(kort.Kortnummer, out var _cachedKort) && _cachedKort != null)
            return _cachedKort;

        var verifisertKort = await _requestProvider.PostAsync<Kort>($"{_appSettings.MinGjenvinningUrl}/api/Abonnementstjener/Verifiser", kort, accessToken);

        _cache.Set(verifisertKort.Kortnummer, verifisertKort, _cacheDuration);

        return verifisertKort;
    }

    public async Task<KortdisponentKortliste> Opprett(string accessToken)
    {
        return await _requestProvider.GetAsync<KortdisponentKortliste>($"{_appSettings.MinGjenvinningUrl}/api/Abonnementstjener/Opprett", accessToken);
    }

    public async Task<Gyldighet> Valider(Kort kort, string accessToken, CancellationToken cancellationToken)
    {
        return await _requestProvider.GetAsync<Gyldighet>($"{_appSettings.MinGjenvinningUrl}/api/Abonnementstjener/Valider/{kort.Kortnummer}", accessToken);
    }

    public async Task<Token?> Auth(string idPortenToken)
    {
        // A blank or whitespace token yields null without any request.
        if (string.IsNullOrWhiteSpace(idPortenToken))
            return null;

        var accessToken = await _requestProvider.GetAsync<string>($"{_appSettings.MinGjenvinningUrl}/api/Abonnementstjener/Auth", idPortenToken);

        return new Token() { AccessToken = accessToken };
    }

    /// <summary>
    /// Static, so cached entries outlive any single CloudService instance.
    /// </summary>
    static readonly MemoryCache _cache = new MemoryCache(new MemoryCacheOptions());
}
