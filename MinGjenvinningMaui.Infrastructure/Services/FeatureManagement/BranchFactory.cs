/*
 * Chooses between two implementations of one interface each time Create is called. It asks the
 * feature manager whether the configured feature is enabled for the configured app version. Only
 * the chosen implementation's delegate is invoked.
 */
using MinGjenvinningMaui.Domain;
namespace MinGjenvinningMaui.Infrastructure.Services.FeatureManagement
{
    internal class BranchFactory<TInterface, TImpl1, TImpl2> : IBranchFactory<TInterface> where TImpl1 : class, TInterface where TImpl2 : class, TInterface
    {
        private readonly IFeatureManagerSnapshot _featureManager;
        private readonly Func<TImpl1> _factory1;
        private readonly Func<TImpl2> _factory2;
        private readonly string _featureName;
        private readonly string _appVersion;

        public BranchFactory(IFeatureManagerSnapshot featureManager, Func<TImpl1> factory1, Func<TImpl2> factory2, string featureName, string appVersion)
        {
            _featureManager = featureManager;
            _factory1 = factory1;
            _factory2 = factory2;
            _featureName = featureName;
            _appVersion = appVersion;
        }

        public async Task<TInterface> Create()
        {
            // An enabled flag selects TImpl1; a disabled or unmatched flag selects TImpl2. With
            // "MockEnabled" on, this returns the mock.
            if(await _featureManager.IsEnabledAsync(_featureName, _appVersion))
                return _factory1();

            return _factory2();
        }
    }
}
