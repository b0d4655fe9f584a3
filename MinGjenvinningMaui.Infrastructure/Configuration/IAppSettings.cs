/*
 * Supplies the base URL used to build every MinGjenvinning API address.
 */
namespace MinGjenvinningMaui.Infrastructure.Configuration
{
    public interface IAppSettings
    {
        string MinGjenvinningUrl { get; }
    }
}
