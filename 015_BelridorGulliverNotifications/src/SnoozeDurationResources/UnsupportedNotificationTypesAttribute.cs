/*
 * Lists the notification kinds for which a marked item must not be offered.
 */
using System;

namespace Belridor.Gulliver.Notifications.SnoozeDurationResources;

public class UnsupportedNotificationTypesAttribute : Attribute
{
    public NotificationType[] NotificationTypes { get; set; }
}
