/*
 * Checks whether a named feature is enabled for an app version.
 */
namespace MinGjenvinningMaui.Infrastructure.Services.FeatureManagement
{
    internal interface IFeatureManagerSnapshot
    {
        Task<bool> IsEnabledAsync(string featureName, string appVersion);
    }
}
