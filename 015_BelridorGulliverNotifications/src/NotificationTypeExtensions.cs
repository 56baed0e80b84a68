/*
 * Helpers that derive snooze, progress and event-name behavior from a NotificationType value.
 */
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.Notifications.SnoozeDurationResources;

namespace Belridor.Gulliver.Notifications
{
    public static class NotificationTypeExtensions
    {
        public static bool IsSnoozeAvailable(this NotificationType checkForNotificationType)
        {
            var snoozeAvailable = true;

            // Reads the attribute from the DurationType type itself, not from one of its members.
            // With no attribute every notification type is snoozable; otherwise only types missing
            // from its list are.
            var attribute = typeof(DurationType).GetCustomAttribute(typeof(UnsupportedNotificationTypesAttribute),
                    false) as UnsupportedNotificationTypesAttribute;
            if (attribute != null)
            {
                snoozeAvailable = !attribute.NotificationTypes.Any(notiType => notiType == checkForNotificationType);
            }

            return snoozeAvailable;
        }

        public static bool IsActionInProgress(this NotificationType type)
        {
            return type == NotificationType.AppUpdateInProgress;
        }

        public static string GetAppCenterEventConstant(this NotificationType type)
        {
            switch (type)
            {
                case NotificationType.AppUpdateFinished:
                    return "App Auto Update";
                // Only AppUpdateFinished has an event name, so callers get null for every other
                // type and must handle it.
                default: 
                    return null;
            }
        }
    }
}
