/*
 * Notification registration service whose only member is an empty constructor; it is registered as
 * a singleton.
 */
using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.Infrastructure.Services.Notifications
{
    internal class NotificationRegistrationService : INotificationRegistrationService
    {

        public NotificationRegistrationService()
        {
        }
    }
}
