/*
 * Contract for the object that owns every project detector and hands out each detector's
 * domain-object change listener by ProjectNotificationType.
 */
namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// Handles project-specific notifications.
    /// A single project notification is encapsulated inside IProjectNotificationDetector implementation.
    /// This handler is responsible for maintaining the different<br></br>
    /// IProjectNotificationDetector instances and providing domain object change listeners <br></br>
    /// for project-specific notifications. 
    /// Each IProjectNotificationDetector instance listens to domain object changes until they are disposed.
    /// This is in part when app closes (at which time no new checks should be performed) or pref set <br></br>
    /// changes (at which time Notifications is reinitialized).
    /// </summary>
    public interface IProjectSpecificNotificationsHandler
    {
        void Initialize();
        /// <summary>
        /// The nullable return means a type can have no listener, so callers must check for null
        /// before subscribing.
        /// </summary>
        IDomainObjectChangeListener? GetDomainObjectChangeListener(ProjectNotificationType projectNotificationType);
    }
}
