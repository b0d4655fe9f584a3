/*
 * Registers two implementations of one interface, plus a factory that picks one of them at runtime
 * by a feature flag. Each implementation gets its own container registration and a singleton Func
 * that resolves it from the provider on demand. The IBranchFactory registration passes both
 * delegates, the resolved IFeatureManagerSnapshot, the feature name and the app version into a
 * BranchFactory. The two methods differ only in the lifetime given to the implementations:
 * transient in the first and singleton in the second.
 */
using Microsoft.Extensions.DependencyInjection;
using MinGjenvinningMaui.Domain;
using MinGjenvinningMaui.Infrastructure.Services.FeatureManagement;

namespace MinGjenvinningMaui.Infrastructure
{
    internal static class BranchByAbstraction
    {
        public static IServiceCollection AddBranchByAbstraction<TInterface, TImpl1, TImpl2>(this IServiceCollection services, string featureName, string appVersion) where TImpl1 : class, TInterface where TImpl2 : class, TInterface
        {
            services.AddTransient<TImpl1>();
            // Handing the factory a delegate instead of an instance means only the branch it
            // selects is ever constructed.
            services.AddSingleton<Func<TImpl1>>(provider => () => provider.GetRequiredService<TImpl1>());

            services.AddTransient<TImpl2>();
            services.AddSingleton<Func<TImpl2>>(provider => () => provider.GetRequiredService<TImpl2>());

            services.AddTransient<IBranchFactory<TInterface>>(provider =>
                new BranchFactory<TInterface, TImpl1, TImpl2>(provider.GetRequiredService<IFeatureManagerSnapshot>(), provider.GetRequiredService<Func<TImpl1>>(), provider.GetRequiredService<Func<TImpl2>>(), featureName, appVersion));

            return services;
        }

        /// <summary>
        /// Both implementations are singletons here, so every Create call returns the same instance
        /// per branch, even though the factory itself stays transient.
        /// </summary>
        public static IServiceCollection AddSingletonBranchByAbstraction<TInterface, TImpl1, TImpl2>(this IServiceCollection services, string featureName, string appVersion) where TImpl1 : class, TInterface where TImpl2 : class, TInterface
        {
            services.AddSingleton<TImpl1>();
            services.AddSingleton<Func<TImpl1>>(provider => () => provider.GetRequiredService<TImpl1>());

            services.AddSingleton<TImpl2>();
            services.AddSingleton<Func<TImpl2>>(provider => () => provider.GetRequiredService<TImpl2>());

            services.AddTransient<IBranchFactory<TInterface>>(provider =>
                new BranchFactory<TInterface, TImpl1, TImpl2>(provider.GetRequiredService<IFeatureManagerSnapshot>(), provider.GetRequiredService<Func<TImpl1>>(), provider.GetRequiredService<Func<TImpl2>>(), featureName, appVersion));

            return services;
        }
    }
}
