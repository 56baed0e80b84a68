/*
 * Reads the attributes on DurationType members by reflection. TryGetAttribute finds the enum field
 * by its name and returns the requested attribute, GetTimeSpan turns a TimeSpanAttribute into a
 * span, and IsAvailable checks the unsupported notification kinds.
 */
using System;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Notifications.SnoozeDurationResources;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.Notifications;

public static class DurationTypeExtensions
{
    // Method retrieving an attribute value
    public static bool TryGetAttribute<T>(this DurationType durationType, out T result)
        where T : Attribute
    {
        var type = typeof(DurationType);
        var enumValue = Enum.GetName(type, durationType);
        var memInfo = type.GetField(enumValue);

        if (Attribute.GetCustomAttribute(memInfo, typeof(T)) is T attr)
        {
            result = attr;
            return true;
        }

        result = default;
        return false;
    }
    public static TimeSpan GetTimeSpan(this DurationType durationType)
    {
        if (!durationType.TryGetAttribute<TimeSpanAttribute>(out var attr))
        {
            // Members without a TimeSpanAttribute, such as UntilAppClose and UntilNextAppOpen,
            // give TimeSpan.Zero.
            return TimeSpan.Zero;
        }

        return attr.Value;
    }
    public static bool IsAvailable(this DurationType durationType, NotificationType checkForNotificationType)
    {
        var unsupportedAttribute = durationType.GetAttribute<UnsupportedNotificationTypesAttribute>();
        // Available unless an attribute is found whose list contains the kind.
        return unsupportedAttribute == null || !unsupportedAttribute.NotificationTypes.Any(type => type == checkForNotificationType);
    }
}
