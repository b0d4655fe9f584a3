/*
 * Feature manager that reports every feature as enabled for any name and version; given to
 * BranchFactory, it would always select the first implementation.
 */
using Microsoft.Extensions.Caching.Memory;
using MinGjenvinningMaui.Infrastructure.Configuration;
using MinGjenvinningMaui.Infrastructure.Integrations.Utils;
using MinGjenvinningMaui.Infrastructure.Services.FeatureManagement.Dtos;
using MinGjenvinningMaui.Infrastructure.Services.FeatureManagement;

namespace MinGjenvinningMaui.Infrastructure.Mocks
{
    internal class FeatureManagerSnapshotMock : IFeatureManagerSnapshot
    {
        public Task<bool> IsEnabledAsync(string featureName, string appVersion)
        {
            return Task.FromResult(true);
        }
    }
}
