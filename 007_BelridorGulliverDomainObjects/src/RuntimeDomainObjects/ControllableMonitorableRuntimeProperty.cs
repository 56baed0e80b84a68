/*
 * Wraps the framework's RuntimeProperty<T> so a domain object can both read a live value from the
 * control system and write one back. Every constructor only forwards its arguments to the matching
 * base constructor, keyed either by a run-time or by a configuration property number. All reads
 * and writes go through the base GetRuntimePropertyValue and SetRuntimePropertyValue. They differ
 * only in the boolean flag they pass, and none can be cancelled, because each passes
 * CancellationToken.None.
 */
using System.Threading;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal class ControllableMonitorableRuntimeProperty<T> : RuntimeProperty<T>
    {
        #region Constructor

        /// <summary>
        /// Overloads taking RuntimePropertyNumberEnum identify a run-time parameter; the optional
        /// leaf flag, activity type and all-systems flag reach the base unchanged.
        /// </summary>
        public ControllableMonitorableRuntimeProperty(string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public ControllableMonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public ControllableMonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, activityType)
        {
        }

        public ControllableMonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType, bool sendToAllSystems)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, activityType, sendToAllSystems)
        {
        }

        /// <summary>
        /// Overloads taking ConfigurationPropertyNumberEnum identify a configuration parameter
        /// instead; only this group accepts a SubscriptionStrategy.
        /// </summary>
        public ControllableMonitorableRuntimeProperty(string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public ControllableMonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public ControllableMonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, SubscriptionStrategy strategy)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, strategy)
        {
        }

        public ControllableMonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, activityType)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The getter passes false as the first base argument where ForceGetPropertyValue passes
        /// true, and the setter passes true where SetPropertyValueWithWait passes false, so these
        /// accessors are the counterparts of the two explicit methods below.
        /// </summary>
        internal T PropertyValue
        {
            get { return GetRuntimePropertyValue(false, CancellationToken.None); }
            set { SetRuntimePropertyValue(value, true); }
        }

        internal T ForceGetPropertyValue()
        {
            return GetRuntimePropertyValue(true, CancellationToken.None) ;
        }

        internal void SetPropertyValueWithWait(T value)
        {
            SetRuntimePropertyValue(value, false);
        }
        #endregion
    }
}
