/*
 * Reads the device position through MAUI Geolocation and does not throw; a failure becomes
 * coordinates (0, 0).
 */
using MinGjenvinningMaui.Application.Common.Services;

namespace MinGjenvinningMaui.Infrastructure.Common.Services;

public class GpsService : IGpsService
{
    public async Task<GpsCoordinates> GetCoordinates()
    {
        try
        {
            // The last known fix comes back without new sensing, and a fresh reading is requested
            // only when it is null.
            var location = await Geolocation.GetLastKnownLocationAsync()
                           ?? await Geolocation.GetLocationAsync();

            return new GpsCoordinates(location?.Latitude ?? 0.0, location?.Longitude ?? 0.0);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"Error getting GPS coordinates: {ex.Message}");
            return new GpsCoordinates(0.0, 0.0);
        }
    }
}
