/*
 * Gives model views of devices with a runtime counterpart a way to ask the live hardware for
 * status. Reading RuntimeDomainObject or making any status request first subscribes this view to
 * the runtime object's property changes. A flag ensures the subscription is made once and removed
 * once.
 */
namespace Belridor.Gulliver.ModelViews
{
    #region Using Directives

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using System.ComponentModel;
    #endregion Using Directives

    /// <summary>
    /// RuntimeDomainObjectModelViewBase represents the base class for model views with runtime domainobject.
    /// </summary>
    public abstract class RuntimeDomainObjectModelViewBase : DomainObjectModelViewBase
    {
        #region private members
        /// <summary>
        /// True while this view is subscribed to the runtime object's PropertyChanged. It guards
        /// against adding or removing the handler twice.
        /// </summary>
        private bool isPropertyChangeHandled;
        #endregion private members

        #region protected methods
        /// <summary>
        /// Activates the device.
        /// </summary>
        protected void ActivateRuntime()
        {
            // Does nothing when already subscribed or when the domain object has no runtime object
            // yet. A later call can subscribe once the runtime object appears.
            if (!isPropertyChangeHandled && this.DomainObject.RuntimeDomainObject != null)
            {
                this.DomainObject.RuntimeDomainObject.PropertyChanged += new PropertyChangedEventHandler(DomainObject_PropertyChanged);
                isPropertyChangeHandled = true;
            }
        }

        /// <summary>
        /// Deactivates the device.
        /// </summary>
        protected void DeactivateRuntime()
        {
            // Unsubscribes only when a subscription was made and the runtime object is still
            // present, then clears the flag so ActivateRuntime can subscribe again.
            if (isPropertyChangeHandled && this.DomainObject.RuntimeDomainObject != null)
            {
                this.DomainObject.RuntimeDomainObject.PropertyChanged -= new PropertyChangedEventHandler(DomainObject_PropertyChanged);
                isPropertyChangeHandled = false;
            }
        }

        /// <summary>
        /// Gets the runtime domain object.
        /// </summary>
        /// <value>The runtime domain object.</value>
        protected IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Reading the runtime object implies interest in its changes, so the subscription
                // is ensured first.
                this.ActivateRuntime();
                return this.DomainObject.RuntimeDomainObject;
            }
        }

        /// <summary>
        /// Requests the hardware status.
        /// </summary>
        /// <returns>The device response state.</returns>
        protected DeviceResponseStateEnum RequestHardwareStatus()
        {
            // Subscribes before the request so that property changes caused by the device's
            // response reach this view.
            this.ActivateRuntime();
            return RuntimeUtilities.RequestHardwareStatus(this.DomainObject);
        }

        /// <summary>
        /// Requests the hardware status without ballasts.
        /// </summary>
        protected DeviceResponseStateEnum RequestHardwareStatusWithoutBallasts()
        {
            this.ActivateRuntime();
            return RuntimeUtilities.RequestHardwareStatusWithoutBallasts(this.DomainObject);
        }

        /// <summary>
        /// Requests the hardware status for ballasts.
        /// </summary>
        protected DeviceResponseStateEnum RequestHardwareStatusForBallasts()
        {
            this.ActivateRuntime();
            return RuntimeUtilities.RequestHardwareStatusForBallasts(this.DomainObject);
        }
        #endregion protected methods
    }

}
