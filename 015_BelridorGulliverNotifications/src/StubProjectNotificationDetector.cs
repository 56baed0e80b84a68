/*
 * Supplies a detector of type StubProjectNotificationCheck that does nothing on its own:
 * initialization completes at once, its message is always empty, disposal and re-hooking do
 * nothing, and nothing here raises its event. Its two UI callbacks run whatever delegates are
 * assigned to the settable properties.
 */
using System;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.Notifications
{
    public sealed class StubProjectNotificationDetector : IProjectNotificationDetector, IDisposable
    {
        public ProjectNotificationType ProjectNotificationType => ProjectNotificationType.StubProjectNotificationCheck;

        public event EventHandler? OnProjectNotificationDetected;

        /// <summary>
        /// Invoked through the explicit interface methods below; when left null, those calls do
        /// nothing.
        /// </summary>
        public Action? CheckDomainObjectStateOnUIEvent { get; set; }
        public Action? ShowNotificationOnUIEventIfNecessary { get; set; }

        void IProjectNotificationDetector.CheckDomainObjectStateOnUIEvent()
        {
            CheckDomainObjectStateOnUIEvent?.Invoke();
        }

        void IProjectNotificationDetector.ShowNotificationOnUIEventIfNecessary()
        {
            ShowNotificationOnUIEventIfNecessary?.Invoke();
        }

        public void ReHookDomainObjectChangedEvents()
        {
        }

        public void Dispose()
        {
        }

        public Task<string> GenerateNewMessage()
        {
            // Returns an empty message, which the handler treats as no warning to unhide.
            return Task.FromResult("");
        }

        public Task Initialize()
        {
            return Task.CompletedTask;
        }
    }
}
