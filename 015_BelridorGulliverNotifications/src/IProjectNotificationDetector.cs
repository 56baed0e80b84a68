/*
 * Contract for one project check. A detector reports its ProjectNotificationType, builds its
 * cached result in Initialize, raises OnProjectNotificationDetected when that result is no longer
 * valid, and produces the notice text on demand through GenerateNewMessage. The manager's start
 * trigger rehooks detectors, and its close trigger disposes their listeners.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// Implements a strategy pattern to detect project specific notifications.
    /// Every IProjectNotificationDetector can and must decide when notification should be generated on UI events and Domain events.
    /// Thus minimising performance cost of checking for notification details every time UI or Domain object is changed.
    /// Additionally it provides a way to cache the result of the check to avoid repeated expensive checks.
    /// This class first initializes the cache lazily, then raises OnProjectNotificationDetected whenever the cache is invalid.
    /// Use GenerateNewMessage method to get the notification message and then update the Notifications object.
    /// The reason for always regenerating the message is that the some project notification messages are parameterized strings.
    /// The cache is used to avoid repeated expensive checks not repeated message generation.
    /// </summary>
    public interface IProjectNotificationDetector : IDisposable
    {
        event EventHandler? OnProjectNotificationDetected;
        ProjectNotificationType ProjectNotificationType { get; }
        Task Initialize();
        /// <summary>
        /// The result is nullable, so callers must handle getting no text back.
        /// </summary>
        Task<string?> GenerateNewMessage();
        void CheckDomainObjectStateOnUIEvent();
        void ShowNotificationOnUIEventIfNecessary();
        /// <summary>
        /// Called from ApplicationInitializing, per that trigger's contract, to reattach
        /// domain-object listeners after the close trigger disposed them.
        /// </summary>
        void ReHookDomainObjectChangedEvents();
    }
}
