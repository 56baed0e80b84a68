/*
 * Abstract base that flattens a smart lamp into device-record fields for the processor.
 * Lamp-specific values come from the stored SmartLampBase, and several fields are fixed constants:
 * null, 0 or an empty string. System, ProcessorNumberOnSystem and LinkNumberOnProc are virtual and
 * return 0 here, so subclasses such as SmartLampData can supply the addressing. The lamp is
 * reported as its own communications master, with both ID and type taken from the lamp itself, and
 * DeviceType is one fixed value for every lamp.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a SmartLampBase
    /// </summary>
    public abstract class SmartLampBaseData : DataObjectBase
    {
        #region Constructor

        private SmartLampBase smartLampBase;

        protected SmartLampBaseData(IDomainObject domainObject)
        : base(domainObject)
        {
            // This is a direct cast, unlike the as casts in the other data classes. A domain
            // object of another type throws InvalidCastException during construction, while null
            // is stored as null.
            smartLampBase = (SmartLampBase)domainObject;
        }
        #endregion

        /// <summary>
        /// IntegrationID, ModelInfoId and BACnetID use the null-conditional operator and never
        /// dereference a null lamp themselves. SerialNumber, SerialNumberState, the master type,
        /// FormFactor, DeviceClass and Xid dereference it directly.
        /// </summary>
        public long IntegrationID => GetDefaultValue(smartLampBase?.IntegrationId);

        /// <summary>
        /// Converts the ModelInfo property
        /// </summary>
        public long ModelInfoId => GetDefaultID(smartLampBase?.SmartLampInfo?.ModelInfo);

        public long SerialNumber => smartLampBase.SerialNumber;

        /// <summary>
        /// Converts the ProgrammingID of SmartLampBase
        /// </summary>
        public long? ProgrammingID => null;

        /// <summary>
        /// Converts the ControllingProcessor property
        /// </summary>
        public virtual long System => default;

        /// <summary>
        /// Converts the ControllingProcessor property
        /// </summary>
        public virtual long ProcessorNumberOnSystem => default;

        /// <summary>
        /// Converts the LinkNode property
        /// </summary>
        public virtual long LinkNumberOnProc => default;

        public long? RFDeviceSlot => null;

        /// <summary>
        /// Converts the SerialNumberState property
        /// </summary>
        public long SerialNumberState => (int)smartLampBase.SerialNumberState;

        public long? HardwareRevision => null;

        public long ModelIsLocked => default;

        /// <summary>
        /// Converts the CommunicationsMasterDevice property
        /// </summary>
        public long CommunicationsMasterDeviceId => GetDefaultID(smartLampBase);

        /// <summary>
        /// Converts the CommunicationsMasterDevice property
        /// </summary>
        public long CommunicationsMasterDeviceType => (int)smartLampBase.ObjectType;

        public long NumComponents => default;

        /// <summary>
        /// Converts the DeviceType property
        /// </summary>
        public long DeviceType => Convert.ToUInt32(Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.WhiteTune_);

        /// <summary>
        /// Converts the FormFactor property
        /// </summary>
        public long FormFactor => Convert.ToUInt32(smartLampBase.SmartLampInfo.FormFactor);

        /// <summary>
        /// Converts the device class for the processor
        /// </summary>
        public long DeviceClass => smartLampBase.GetDeviceClassForProcessor();

        public long ManualProgrammed => default;

        public long? BACnetID => smartLampBase?.BACNetId;

        public string Notes => string.Empty;

        public string Xid => smartLampBase.Xid;

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // After this, every property that reads the lamp without ?. throws
                    // NullReferenceException.
                    smartLampBase = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    };
}
