/*
 * Feature flag as the features endpoint returns it, matched by name, app version and end date.
 */
namespace MinGjenvinningMaui.Infrastructure.Services.FeatureManagement.Dtos;

internal class FeatureToggle
{
    public string Name { get; set; }
    public bool IsEnabled { get; set; }
    public DateTime EndDate { get; set; }
    public string AppVersion { get; set; }
}
