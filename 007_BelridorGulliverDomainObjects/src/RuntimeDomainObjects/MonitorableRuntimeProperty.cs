/*
 * Wraps RuntimeProperty<T>, passing every constructor straight to the base class and adding two
 * reads. PropertyValue returns the current value without forcing a fetch. ForceGetPropertyValue
 * forces one and can be cancelled. Both call GetRuntimePropertyValue and differ only in the force
 * flag.
 */
using System.Threading;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// RuntimeProperty that CAN be monitored.
    /// 
    /// Runtime properties can be monitored out of the box. 
    /// This class provides a mechanism for preventing this 
    /// for those runtime properties that should *remain* unmonitorable.
    /// </summary>
    internal class MonitorableRuntimeProperty<T> : RuntimeProperty<T>
    {
        public MonitorableRuntimeProperty(string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        /// <summary>
        /// isLeafMonitorIdentifier is handed to the base class unchanged; LinkRuntimeDomainObject
        /// passes false for its composite properties.
        /// </summary>
        public MonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public MonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, SubscriptionStrategy strategy)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, strategy)
        {
        }

        /// <summary>
        /// These overloads take configuration property numbers instead of runtime property numbers,
        /// with or without a subscription strategy.
        /// </summary>
        public MonitorableRuntimeProperty(string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        /// <summary>
        /// The configuration-number form with the leaf flag and no strategy, which the DALI
        /// emergency test group uses; the base gives it the default strategy.
        /// </summary>
        public MonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public MonitorableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, SubscriptionStrategy strategy)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, strategy)
        {
        }
        #region Business Methods

        /// <summary>
        /// Enables how properties should behave 
        /// on read.
        /// </summary>
        internal T PropertyValue
        {
            // Passing false asks for the value without forcing a fetch from the device.
            get { return GetRuntimePropertyValue(false); }
        }

        internal T ForceGetPropertyValue(CancellationToken cancellationToken = default) 
        {
            // Passing true forces a fresh fetch; the default token cannot be cancelled, which is
            // what callers that give none receive.
            return GetRuntimePropertyValue(true, cancellationToken);
        }

        #endregion // I18N-ignore - xml schema docs
    }
}
