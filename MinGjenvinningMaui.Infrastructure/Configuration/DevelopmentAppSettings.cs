/*
 * Gives a fixed base URL for the test server.
 */
namespace MinGjenvinningMaui.Infrastructure.Configuration
{
    internal class DevelopmentAppSettings : IAppSettings
    {
        public string MinGjenvinningUrl => "https://mingjenvinning-test.example";
    }
}
