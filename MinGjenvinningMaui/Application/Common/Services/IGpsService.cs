/*
 * Contract for reading the device's current position as latitude and longitude.
 */
namespace MinGjenvinningMaui.Application.Common.Services;

public interface IGpsService
{
    Task<GpsCoordinates> GetCoordinates();
}

public record GpsCoordinates(double Latitude, double Longitude);
