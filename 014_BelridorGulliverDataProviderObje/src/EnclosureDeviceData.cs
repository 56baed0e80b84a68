/*
 * Flattens an enclosure device into export values. These cover its name, integration, programming
 * and serial numbers, its position in the system, processor and link hierarchy, model and device
 * classification, communications master, power supply output and flags. Booleans become 1 or 0
 * through Convert.ToUInt32, and optional links pass through GetDefaultID or GetDefaultObjectType.
 * SerialNumberState reads the SerialNumber property of this same object, so the two stay
 * consistent.
 */
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for DomainDeviceBase.
    /// </summary>
    public class EnclosureDeviceData : DataObjectBase
    {
        private EnclosureDevice enclosureDevice;

        public EnclosureDeviceData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            enclosureDevice = (EnclosureDevice)domainObject;
        }

        /// <summary>
        /// Gets Name.
        /// </summary>
        public override string Name
        {
            get
            {
                // This overrides the base Name with the device's transfer-prepared name, defaulted
                // when absent.
                return GetDefaultValue(enclosureDevice.PrepareDeviceNameForTransfer());
            }
        }

        /// <summary>
        /// Gets IntegrationId.
        /// </summary>
        public long? IntegrationId
        {
            get
            {
                return GetDefaultValue(enclosureDevice.IntegrationId);
            }
        }

        /// <summary>
        /// Gets Model Info Id.
        /// </summary>
        public long ModelInfoId
        {
            get
            {
                // ModelInfo is dereferenced without a check, so a device with no model throws
                // here; DeviceType below does the same through EnclosureDeviceInfo.
                return GetDefaultValue(enclosureDevice.ModelInfo.Id);
            }
        }

        /// <summary>
        /// Gets this.SerialNumber
        /// </summary>
        public long SerialNumber
        {
            get
            {
                return GetDefaultValue(enclosureDevice.GetSerialNumberForProcessor());
            }
        }

        /// <summary>
        /// Gets this.ProgrammingId
        /// </summary>
        public long ProgrammingId
        {
            get
            {
                return GetDefaultValue(enclosureDevice.ProgrammingId);
            }
        }

        /// <summary>
        /// Gets this.System
        /// </summary>
        public long System
        {
            get
            {
                // This is the zero-based address of the device's system within the domain.
                return GetDefaultValue(enclosureDevice.GetAddressOfSystemInDomainZeroBased());
            }
        }
        /// <summary>
        /// Gets this.ProcessorNumberOnSystem
        /// </summary>
        public long ProcessorNumberOnSystem
        {
            get
            {
                // Falls back to 0 when there is no controlling processor. Because addresses are
                // zero-based, 0 is also what the first processor reports, so the two cases look
                // the same.
                return enclosureDevice.ControllingProcessor == null ? 0 : enclosureDevice.ControllingProcessor.AddressOfProcessorInSystemZeroBased;
            }
        }
        /// <summary>
        /// Gets this.LinkNumberOnProc
        /// </summary>
        public long LinkNumberOnProc
        {
            get
            {
                return enclosureDevice.GetLinkNumber();
            }
        }
        /// <summary>
        /// Gets this.RFDeviceSlot
        /// </summary>
        public long RFDeviceSlot
        {
            get
            {
                return enclosureDevice.RFDeviceSlot;
            }
        }
        /// <summary>
        /// Gets this.SerialNumberState
        /// </summary>
        public long SerialNumberState
        {
            get
            {
                // This reads the defaulted SerialNumber above. For example, a serial of 0 with
                // state Unknown exports 0. Any other combination, such as a serial of 0 with a
                // known state, exports the state's int value.
                if (SerialNumber == 0 && (enclosureDevice.SerialNumberState == Belridor.Gulliver.DomainObjects.SerialNumberState.Unknown))
                {
                    return 0;
                } 
                return (int)enclosureDevice.SerialNumberState;
            }
        }
        /// <summary>
        /// Gets this.HardwareRevision
        /// </summary>
        public long HardwareRevision
        {
            get
            {
                return enclosureDevice.HardwareRevision;
            }
        }
        /// <summary>
        /// Gets this.ModelIsLocked
        /// </summary>
        public long ModelIsLocked
        {
            get
            {
                return Convert.ToUInt32(enclosureDevice.ModelIsLocked);
            }
        }
        /// <summary>
        /// Gets this.CommunicationsMasterDeviceId
        /// </summary>
        public long? CommunicationsMasterDeviceId
        {
            get
            {
                return GetDefaultID(enclosureDevice.CommunicationsMasterDevice);
            }
        }
        /// <summary>
        /// Gets this.CommunicationsMasterDeviceType
        /// </summary>
        public long? CommunicationsMasterDeviceType
        {
            get
            {
                // The communications master's object type is exported alongside its id from
                // CommunicationsMasterDeviceId.
                return GetDefaultObjectType(enclosureDevice.CommunicationsMasterDevice);
            }
        }
        /// <summary>
        /// Gets this.NumComponents
        /// </summary>
        public long NumComponents
        {
            get
            {
                return enclosureDevice.NumberOfComponents;
            }
        }
        /// <summary>
        /// Gets this.DeviceType
        /// </summary>
        public long DeviceType
        {
            get
            {
                // If DeviceType is a numeric value, Convert.ToUInt32 throws OverflowException when
                // it is negative.
                return Convert.ToUInt32(enclosureDevice.ModelInfo.EnclosureDeviceInfo.DeviceType);
            }
        }
        /// <summary>
        /// Gets this.DeviceClass
        /// </summary>
        public long DeviceClass
        {
            get
            {
                // The class comes from the device's processor-specific method, not from the model
                // info.
                return enclosureDevice.GetDeviceClassForProcessor();
            }
        }
        /// <summary>
        /// Gets this.ManualProgrammed
        /// </summary>
        public long ManualProgrammed
        {
            get
            {
                return Convert.ToUInt32(enclosureDevice.IsManuallyProgrammed);
            }
        }
        /// <summary>
        /// Gets this.BACnetID
        /// </summary>
        public long? BACnetID
        {
            get
            {
                return GetDefaultValue(enclosureDevice.GetBacNetId());
            }
        }
        /// <summary>
        /// Gets Position of device.
        /// </summary>
        public long Position
        {
            get
            {
                return this.enclosureDevice.Position;
            }
        }

        /// <summary>
        /// Gets this.Notes
        /// </summary>
        public string Notes
        {
            get
            {
                return GetDefaultValue(enclosureDevice.Notes);
            }
        }

        /// <summary>
        /// Gets the id of the device's PowerSupply that this device is assigned to 
        /// </summary>
        public long? PowerSupplyOutputAssignedToId
        {
            get
            {
                // Exports the id of the power supply output this device is assigned to, with
                // GetDefaultID handling a missing assignment.
                return GetDefaultID(enclosureDevice.PowerSupplyOutputAssignedTo);
            }
        }

        /// <summary>
        /// Gets order on communication link
        /// </summary>
        public long OrderOnCommunicationLink
        {
            get
            {
                return this.enclosureDevice.OrderOnCommunicationLink;
            }
        }

        /// <summary>
        /// Gets IsSceneSaveEnabled
        /// </summary>
        public long IsSceneSaveEnabled
        {
            get
            {
                // Exported as 1 when scene save is enabled and 0 otherwise.
                return Convert.ToUInt32(enclosureDevice.IsSceneSaveEnabled);
            }
        }

    }
}
