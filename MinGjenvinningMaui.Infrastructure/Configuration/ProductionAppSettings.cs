/*
 * Takes the base URL from MINGJENVINNING_URL on each read, falling back to a fixed address.
 */
namespace MinGjenvinningMaui.Infrastructure.Configuration
{
    internal class ProductionAppSettings : IAppSettings
    {
        public string MinGjenvinningUrl => Environment.GetEnvironmentVariable("MINGJENVINNING_URL") ?? "https://mingjenvinning.example";
    }
}
