/*
 * States a notice can be in; TypeSnooze marks the three snooze variants.
 */
namespace Belridor.Gulliver.Notifications
{
    public enum NotificationStatusType
    {
        Unseen,
        Dismissed,
        [TypeSnooze]
        Snoozed,
        [TypeSnooze]
        SnoozedUntilAppClose,
        [TypeSnooze]
        SnoozedUntilNextAppOpen,
        Cleared,
        Shown,
    }
}
