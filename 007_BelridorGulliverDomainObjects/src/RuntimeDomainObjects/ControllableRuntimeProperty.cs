/*
 * Provides a run-time property that can only be written through this class: values go out through
 * the base SetRuntimePropertyValue, either as one value or as a procValue and doValue pair. The
 * constructors only forward to the base, keyed by a run-time or a configuration property number,
 * and one overload carries the all-systems flag.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// A run-time property whose value can be updated by receiving an update from the configuration server, 
    /// or getting a request to update the value from the user via the UI.
    /// </summary>
    internal class ControllableRuntimeProperty<T> : RuntimeProperty<T>
    {
        #region Constructor

        public ControllableRuntimeProperty(string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public ControllableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName, 
                    RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, activityType)
        {
        }

        /// <summary>
        /// Only this overload lets the caller pass the all-systems flag without a leaf flag or
        /// activity type.
        /// </summary>
        public ControllableRuntimeProperty(string propertyName, RuntimePropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, bool sendToAllSystems)
            : base(propertyName, propertyNumber, runtimeDomainObject, sendToAllSystems)
        {
        }

        public ControllableRuntimeProperty(string propertyName, ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject)
            : base(propertyName, propertyNumber, runtimeDomainObject)
        {
        }

        public ControllableRuntimeProperty(bool isLeafMonitorIdentifier, string propertyName,
                    ConfigurationPropertyNumberEnum propertyNumber, IRuntimeDomainObject runtimeDomainObject, ActivityType activityType)
            : base(isLeafMonitorIdentifier, propertyName, propertyNumber, runtimeDomainObject, activityType)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Write-only: with no getter here, callers must read the value by some other path; the
        /// setter passes true, matching SetPropertyValue below.
        /// </summary>
        internal T PropertyValue
        {
            set { SetRuntimePropertyValue(value,true); }
        }

        /// <summary>
        /// Sends both values in one base call with the flag false; SetPropertyValue makes the same
        /// call with true, so the two differ only in that flag.
        /// </summary>
        internal void SetPropertyValueWithWait(T procValue, T doValue)
        {
            SetRuntimePropertyValue(procValue, doValue, false);
        }

        internal void SetPropertyValue(T procValue, T doValue)
        {
            SetRuntimePropertyValue(procValue, doValue, true);
        }

        #endregion
    }
}
