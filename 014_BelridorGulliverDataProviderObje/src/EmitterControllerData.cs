/*
 * Presents an emitter controller's component numbers, communications-master link,
 * composite-controller link, and the daylighting, emergency and dimming settings of what it
 * controls, as numbers for export. Most values are read through the controller's assigned zonable
 * or assigned emitter. The null-conditional chains let a missing emitter, or a zonable that is not
 * IDaylightable, become null before defaulting. EmergencyModeTypeID likewise defaults when no
 * zonable is assigned. InFixtureDaylightingGain is computed here rather than
 * read: it is the fixed gain constant for in-fixture daylighting designs and null otherwise.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for EmitterController.
    /// </summary>
    public class EmitterControllerData : DataObjectBase
    {
        private EmitterController emitterController;

        public EmitterControllerData(IDomainObject domainObject)
            : base(domainObject)
        {
            emitterController = (EmitterController)domainObject;
        }

        /// <summary>
        /// This is the gain that GetInFixtureDaylightingGain reports for zones whose daylighting
        /// design is InternalSensor.
        /// </summary>
        public const int infixtureGainValue = 39;

        /// <summary>
        /// Gets DeviceComponentNumber.
        /// </summary>
        public long DeviceComponentNumber
        {
            get
            {
                return this.emitterController.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Gets InFixtureDaylightingGain.
        /// </summary>
        public int? InFixtureDaylightingGain
        {
            get
            {
                return this.GetInFixtureDaylightingGain();
            }
        }

        /// <summary>
        /// Gets CommMasterComponentNumber.
        /// </summary>
        public long CommMasterComponentNumber
        {
            get
            {
                return this.emitterController.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// Gets CommMasterDeviceID.
        /// </summary>
        public long CommMasterDeviceID
        {
            get
            {
                return this.GetDefaultID(this.emitterController.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Gets the Id of the CompositeEmitterController 
        /// </summary>
        public long? CompositeEmitterControllerID
        {
            get
            {
                // Returns null rather than a default id when no composite controller is
                // associated; otherwise it returns that controller's Id widened to long.
                if (null == this.emitterController.AssociatedCompositeEmitterController)
                {
                    return null;
                }
                return (long)this.emitterController.AssociatedCompositeEmitterController.Id;
            }
        }

        /// <summary>
        /// Gets EmergencyMode
        /// </summary>
        public long EmergencyModeTypeID
        {
            get
            {
                // A missing zonable gives null here, which is then handed to GetDefaultValue.
                return GetDefaultValue((Int32?)this.emitterController.AssignedZonable?.GetEmergencyModeType());
            }
        }

        /// <summary>
        /// Gets EmergencyPowerOnStateID
        /// </summary>
        public long? EmergencyPowerOnStateID
        {
            get
            {
                // Both links are optional: the result is null when the emitter is missing or has
                // no emergency power-on state.
                return (long?)this.emitterController.AssignedEmitter?.EmergencyPowerOnState?.Id;
            }
        }

        /// <summary>
        /// Gets DaylightingDesignType.
        /// </summary>
        public long DaylightingDesignType
        {
            get
            {
                // A zonable that does not implement IDaylightable, or a missing zonable, gives
                // null here, which is then handed to GetDefaultValue.
                return GetDefaultValue((Int32?)(this.emitterController.AssignedZonable as IDaylightable)?.DaylightingDesignType);
            }
        }

        /// <summary>
        /// Gets DimmingCurveType.
        /// </summary>
        public long DimmingCurveType
        {
            get
            {
                // If AssignedEmitter is null the whole chain, including GetDimmingCurve, is
                // skipped and null goes to GetDefaultValue.
                return GetDefaultValue((UInt32?)this.emitterController.AssignedEmitter?.LoadType.GetDimmingCurve());
            }
        }

        /// <summary>
        /// To get xid of the EmitterController object
        /// </summary>
        public string Xid
        {
            get
            {
                return emitterController.Xid;
            }
        }

        

        /// <summary>
        /// Gets InFixtureDaylightingGain
        /// </summary>
        /// <returns> infixtureGain value as Int32(39).</returns>
        private Int32? GetInFixtureDaylightingGain()
        {
            Int32? infixtureGain = null;

            // Comparing a null nullable enum with InternalSensor is false. So a missing zonable, a
            // non-daylightable zonable or any other design type all leave the result null. Only
            // InternalSensor gives 39.
            if ((this.emitterController.AssignedZonable as IDaylightable)?.DaylightingDesignType == Belridor.Gulliver.DomainObjects.DaylightingDesignType.InternalSensor)
            {
                infixtureGain = infixtureGainValue;
            }

            return infixtureGain;
        }
    }
}
