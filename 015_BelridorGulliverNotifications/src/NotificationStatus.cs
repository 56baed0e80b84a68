/*
 * Decides whether a status counts as a snooze by checking, through reflection, for a
 * TypeSnoozeAttribute marker on that enum member. The status must be a named member of the enum.
 */
using System;

namespace Belridor.Gulliver.Notifications
{
    public static class NotificationStatusTypeExtenstions
    {
        public static bool IsTypeSnooze(this NotificationStatusType statusType)
        {
            Type type = typeof(NotificationStatusType);
            var name = Enum.GetName(type, statusType);
            var field = type.GetField(name);
            return Attribute.IsDefined(field, typeof(TypeSnoozeAttribute));
        }
    }

    internal class TypeSnoozeAttribute : Attribute
    {
    }
}
