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
        // members named by 047, written here; numbers not in the first commit
        OffForTheDay = 7,
        OffUntilDismissed = 8,
        Unread = 9
    }
}
