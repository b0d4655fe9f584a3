/*
 * Answers feature flag queries from a list of toggles fetched from the app's features endpoint.
 * The list is kept in the shared memory cache for an hour. If the fetch throws or yields nothing,
 * an empty list is used, and every query then returns false.
 */
using Microsoft.Extensions.Caching.Memory;
using MinGjenvinningMaui.Infrastructure.Configuration;
using MinGjenvinningMaui.Infrastructure.Integrations.Utils;
using MinGjenvinningMaui.Infrastructure.Services.FeatureManagement.Dtos;

namespace MinGjenvinningMaui.Infrastructure.Services.FeatureManagement
{
    internal class FeatureManagerSnapshot : IFeatureManagerSnapshot
    {
        private const string cacheKey = "featuretoggles";
        private readonly IMemoryCache _memoryCache;
        private readonly IRequestProvider _requestProvider;
        private readonly IAppSettings _appSettings;
        public FeatureManagerSnapshot(IMemoryCache _memoryCache, IRequestProvider _requestProvider, IAppSettings _appSettings)
        {
            this._memoryCache = _memoryCache;
            this._requestProvider = _requestProvider;
            this._appSettings = _appSettings;
        }
        public async Task<bool> IsEnabledAsync(string featureName, string appVersion)
        {
            var featureToggles = await GetFeatureToggles();

            // The first toggle whose name and version match exactly and whose EndDate is still
            // ahead decides the answer. For example, a toggle with IsEnabled true that ended
            // yesterday gives false, as does a feature with no toggle at all.
            return featureToggles.FirstOrDefault(x => x.Name == featureName && x.AppVersion == appVersion && x.EndDate > DateTime.Now)?.IsEnabled ?? false;
        }


        private async Task<IList<FeatureToggle>> GetFeatureToggles()
        {
            if (!_memoryCache.TryGetValue(cacheKey, out IList<FeatureToggle> featureToggles))
            {
                try
                {
                    featureToggles = await _requestProvider.GetAsync<IList<FeatureToggle>>($"{_appSettings.MinGjenvinningUrl}/api/Features", string.Empty);
                }
                catch { }

                // The result is cached even when the fetch failed, so no new request is made until
                // the hour is up.
                _memoryCache.Set(cacheKey, featureToggles, TimeSpan.FromMinutes(60));
            }

            // A null list from a failed or empty fetch becomes an empty list here.
            return featureToggles ?? new List<FeatureToggle>();
        }
    }
}
