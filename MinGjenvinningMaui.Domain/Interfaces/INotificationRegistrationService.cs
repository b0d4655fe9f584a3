/*
 * An interface with no members, so an implementer has nothing to provide.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface INotificationRegistrationService
{
}
