/*
 * Defines the snooze durations and their metadata. Each member carries a localized label key, and
 * the timed members carry a TimeSpanAttribute that GetTimeSpan reads. The two app-lifetime members
 * carry an UnsupportedNotificationTypes list naming AppUpdateAvailable and AppUpdateFinished.
 */
using System;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Notifications.Dto;
using Belridor.Gulliver.Notifications.SnoozeDurationResources;

namespace Belridor.Gulliver.Notifications;

[UnsupportedNotificationTypes(NotificationTypes = new[] { NotificationType.AppUpdateInProgress, NotificationType.AppUpdateFailed })]
public enum DurationType
{
    // Explicit values 0 to 5 fix each member's number regardless of declaration order.
    [I18NInformation(35677), TimeSpan(0, 1, 0, 0)]
    OneHour = 0,
    [I18NInformation(35678), TimeSpan(0, 6, 0, 0)]
    SixHours = 1,
    [I18NInformation(35676), TimeSpan(1, 0, 0, 0)]
    OneDay = 2,
    [I18NInformation(35743), TimeSpan(7, 0, 0, 0)]
    OneWeek = 3,
    [I18NInformation(35675), UnsupportedNotificationTypes(NotificationTypes = new[] { NotificationType.AppUpdateAvailable, NotificationType.AppUpdateFinished })]
    UntilAppClose = 4,
    [I18NInformation(35674), UnsupportedNotificationTypes(NotificationTypes = new[] { NotificationType.AppUpdateAvailable, NotificationType.AppUpdateFinished })]
    UntilNextAppOpen = 5,
}

/// <summary>
/// Indicates the span duration.
/// </summary>
internal class TimeSpanAttribute : Attribute
{
    private readonly int seconds;
    private readonly int minutes;
    private readonly int hours;
    private readonly int days;
    /// <summary>
    /// Stores the four parts and builds the span on each read: OneWeek's (7, 0, 0, 0) gives seven
    /// days, and SixHours' (0, 6, 0, 0) gives six hours.
    /// </summary>
    public TimeSpanAttribute(int _days, int _hours,
                      int _minutes, int _seconds)
    {
        this.days = _days;
        this.hours = _hours;
        this.minutes = _minutes;
        this.seconds = _seconds;
    }

    public TimeSpan Value => new TimeSpan(this.days, this.hours, this.minutes, this.seconds);
}
