/*
 * Wires up the infrastructure layer in one extension call, and passes the app version to the two
 * flag-driven branches.
 */
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Domain.Interfaces;
using MinGjenvinningMaui.Infrastructure.Configuration;
using MinGjenvinningMaui.Infrastructure.Integrations.MinGjenvinning;
using MinGjenvinningMaui.Infrastructure.Integrations.IdPorten;
using MinGjenvinningMaui.Infrastructure.Integrations.Utils;
using MinGjenvinningMaui.Infrastructure.Mocks;
using MinGjenvinningMaui.Infrastructure.Mocks.CloudServiceMocks;
using MinGjenvinningMaui.Infrastructure.Repositories;
using MinGjenvinningMaui.Infrastructure.Services.FeatureManagement;
using Microsoft.Extensions.Caching.Memory;
using MinGjenvinningMaui.Infrastructure.Services.Notifications;
using MinGjenvinningMaui.Infrastructure.Services;

namespace MinGjenvinningMaui.Infrastructure
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddInfrastructureServices(this IServiceCollection services, string appVersion)
        {
            services.AddTransient<IAppSettings, ProductionAppSettings>();
            services.AddSingleton<IDatabaseService, DatabaseService>();
            services.AddSingleton<INotificationRegistrationService, NotificationRegistrationService>();
            services.AddSingleton<ILogService, CrashlyticsService>();
            services.AddTransient<IRequestProvider, RequestProvider>();
            services.AddHttpClient<RequestProvider>();
            // The snapshot is transient, but it keeps its toggles in the singleton IMemoryCache
            // registered below, so every new instance reads the same cached list.
            services.AddTransient<IFeatureManagerSnapshot, FeatureManagerSnapshot>();
            // When "MockEnabled" is on for this app version, the cloud factory yields
            // FullstendigMock; otherwise it yields CloudService.
            services.AddBranchByAbstraction<ICloudService, FullstendigMock, CloudService>("MockEnabled", appVersion);
            // Same flag as the cloud service, but both IdPorten implementations live as
            // singletons, so a given branch always returns one shared instance.
            services.AddSingletonBranchByAbstraction<IIdPortenService, IdPortenServiceMock, IdPortenService>("MockEnabled", appVersion);
            services.AddSingleton<IMemoryCache, MemoryCache>();
            return services;
        }
    }
}
