/*
 * Exposes a contact-closure input sensor port as nullable numeric fields for processor
 * configuration, adding the port's normal state, occupancy timeout, programming model reference
 * and assigned sensor type to what SensorConnectionData already provides. The constructor keeps a
 * typed reference to the wrapped object, and every property here reads through it with a null
 * guard. A wrapper built over some other object type, or one already disposed, therefore yields
 * null for all of these fields rather than failing.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// ContactClosureInputSensorConnectionData is the class the wraps the ContactClosureInputSensorConnection and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class ContactClosureInputSensorConnectionData : SensorConnectionData
    {
        /// <summary>
        /// Typed view of the wrapped object; null when the constructor received a different type,
        /// and cleared again by Dispose.
        /// </summary>
        private ContactClosureInputSensorConnection cciSensorConnection = null;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public ContactClosureInputSensorConnectionData(IDomainObject domainObject)
            : base(domainObject)
        {
            cciSensorConnection = domainObject as ContactClosureInputSensorConnection;
        }
        /// <summary>
        /// A Programmable state is rewritten to PullUp only when three conditions hold together:
        /// the VCRXReadOnlyDatabase feature flag is on, the port's BelridorParent is an
        /// EnclosureDevice, and that enclosure reports IsVCRX. For example, a Programmable port on
        /// an enclosure without IsVCRX, or on any enclosure while the flag is off, is exported as
        /// Programmable unchanged; every non-Programmable state passes straight through.
        /// </summary>
        public long? ContactClosureInputNormalState
        {
            get
            {
                if (cciSensorConnection == null) return null;

                var normalState = cciSensorConnection.ContactClosureInputNormalState;

                // Check the if feature flag is enabled and then whether any of the devices assigned to the sensor port is in a VCRX enclosure
                // then Programmable state should be exported with normal state set as Pull Up
                if (normalState == ContactNormalState.Programmable && FeatureFlagType.VCRXReadOnlyDatabase.IsFeatureFlagEnabled())
                {
                    // Check if the ContactClosureinputSensorConnection is owned by a VCRX enclosure
                    var sensorConnectionParent = (cciSensorConnection as DomainObjectBase).BelridorParent;
                    if (sensorConnectionParent is EnclosureDevice enclosureDevice)
                    {
                        // For VCRX enclosure, the state will be Pull Up, irrespective of the CCi states available for other enclosures
                        if (enclosureDevice.IsVCRX)
                            return (long)ContactNormalState.PullUp; //3
                    }
                }

                // Return the actual state for other enclosures
                return (long)normalState;
            }
        }
        /// <summary>
        /// Returns the OccSensorTimeoutInTensOfSecnods DataObject property value.
        /// </summary>
        public long? OccSensorTimeoutInTensOfSeconds => (long?)cciSensorConnection?.OccupancySensorTimeoutInTensOfSeconds;

        /// <summary>
        /// Returns the value of the RefProgrammingModelId data property
        /// </summary>
        public long? RefProgrammingModelId => cciSensorConnection != null ? GetDefaultID(cciSensorConnection.ProgrammingModel) : (long?)null;

        /// <summary>
        /// Null when there is no wrapped connection; otherwise the result of GetAssignedSensorType,
        /// cast to a nullable long.
        /// </summary>
        public long? SensorType => (long?)cciSensorConnection?.GetAssignedSensorType();

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The isDisposed guard turns repeated calls into no-ops, so the reference is cleared
            // and the base class reached only on the first call.
            if (!isDisposed)
            {
                if (disposing)
                {
                    cciSensorConnection = null;
                }
                base.Dispose(disposing);
            }
        }

    }
}
