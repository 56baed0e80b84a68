/*
 * Presents a third-party integration device as the flat numbers, strings and byte arrays a
 * processor expects. Each getter reads the wrapped ThirdPartyDevice in integrationDevice at the
 * moment it is called. Nothing is cached, so every read reflects the device's current state.
 * Linked objects such as the model, command set, assigned processor and communications master are
 * reduced to IDs or object types through the base-class helpers GetDefaultID and
 * GetDefaultObjectType. True/false flags become 0 or 1, and coded values are cast to long.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// communication between IntegrationDevice object and the EmbeddedDevice
    /// </summary>
    public class IntegrationDeviceData : DataObjectBase
    {
        /// <summary>
        /// The wrapped device that every property below reads through; no property writes back to
        /// it.
        /// </summary>
        private ThirdPartyDevice integrationDevice;

        public IntegrationDeviceData(IDomainObject domainObject)
            : base(domainObject)
        {
            integrationDevice = (ThirdPartyDevice)domainObject;
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long IntegrationID
        {
            get
            {
                return GetDefaultValue(integrationDevice.IntegrationId);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long ModelInfoID
        {
            get
            {
                // The model is sent as an ID rather than as an object, reduced by the base-class
                // GetDefaultID helper.
                return this.GetDefaultID(integrationDevice.ModelInfo);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public override string Name
        {
            get
            {
                // The name first goes through the device's PrepareDeviceNameForTransfer, so the
                // processor receives that prepared form rather than the raw name, and then through
                // GetDefaultValue like the other strings here.
                return this.GetDefaultValue(integrationDevice.PrepareDeviceNameForTransfer());
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long SerialNumber
        {
            get
            {
                return integrationDevice.SerialNumber;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long ProgrammingID
        {
            get
            {
                return integrationDevice.ProgrammingId;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long System
        {
            get
            {
                // System, processor address and link node number come from device methods rather
                // than stored properties, so each read calls into the device again.
                return integrationDevice.GetSystemID();
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long ProcessorNumberOnSystem
        {
            get
            {
                return integrationDevice.GetProcessorAddress();
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long LinkNumberOnProc
        {
            get
            {
                return integrationDevice.GetLinkNodeNumber();
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long RfDeviceSlot
        {
            get
            {
                return integrationDevice.RFDeviceSlot;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long SerialNumberState
        {
            get
            {
                // The cast sends the underlying numeric value of SerialNumberState rather than a
                // name.
                return (long)integrationDevice.SerialNumberState;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long HardwareRevision
        {
            get
            {
                return integrationDevice.HardwareRevision;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long ModelIsLocked
        {
            get
            {
                // Convert.ToInt32 maps true to 1 and false to 0, so a locked model is sent as 1.
                return Convert.ToInt32(integrationDevice.ModelIsLocked);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long CommunicationsMasterDeviceID
        {
            get
            {
                // This ID and CommunicationsMasterDeviceType read the same master object, so the
                // receiver gets both which object it is and what kind it is.
                return this.GetDefaultID(integrationDevice.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long CommunicationsMasterDeviceType
        {
            get
            {
                return this.GetDefaultObjectType(integrationDevice.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long NumComponents
        {
            get
            {
                return integrationDevice.NumberOfComponents;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long DeviceType
        {
            get
            {
                return integrationDevice.DeviceType;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long DeviceClass
        {
            get
            {
                // The class sent to the processor is the one computed by
                // GetDeviceClassForProcessor, which is separate from DeviceType.
                return integrationDevice.GetDeviceClassForProcessor();
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long ManualProgrammed
        {
            get
            {
                // A manually programmed device is sent as 1 and any other device as 0, using the
                // same conversion as ModelIsLocked.
                return Convert.ToInt32(integrationDevice.IsManuallyProgrammed);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long BACnetID
        {
            get
            {
                // The value sent is BACNetIdToTransfer, the transfer-specific form held by the
                // device.
                return integrationDevice.BACNetIdToTransfer;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public string Notes
        {
            get
            {
                return GetDefaultValue(integrationDevice.Notes);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public byte[] IpAddress
        {
            get
            {
                // The address is sent as the raw bytes from GetAddressBytes. No padding or fixed
                // width is applied here.
                return integrationDevice.GetIPAddress().GetAddressBytes();
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long PortNumber
        {
            get
            {
                // Both the stored port number and the processor form from
                // GetPortNumberForProcessor are sent, as two separate values.
                return integrationDevice.PortNumber;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long PortNumberForProcessor
        {
            get
            {
                return integrationDevice.GetPortNumberForProcessor();
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long RefCommandSet
        {
            get
            {
                return GetDefaultID(integrationDevice.RefCommandSet);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long InterMessageDelay
        {
            get
            {
                return integrationDevice.InterMessageDelay;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long ProcessorObjectID
        {
            get
            {
                // The processor the device is assigned to is sent as its ID only.
                return GetDefaultID(integrationDevice.ProcessorAssignedTo);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public string Login
        {
            get
            {
                // Login and password are passed as strings through GetDefaultValue, unlike
                // IntegrationPortData, which sends its credentials as fixed 34-byte ASCII arrays.
                return GetDefaultValue(integrationDevice.ThirdPartyLogin);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public string Password
        {
            get
            {
                return GetDefaultValue(integrationDevice.ThirdPartyPassword);
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long DriverVersion
        {
            get
            {
                // The value passes through uint before it widens to long, so the result always
                // lies between 0 and 4294967295.
                return (uint)integrationDevice.VersionString;
            }
        }
        /// <summary>
        /// Processor side property.
        /// </summary>
        public long CommunicationMode
        {
            get
            {
                return (long)integrationDevice.CommunicationMode;
            }
        }
        /// <summary>
        /// Processor side property.
        /// </summary>
        public long BaudRate
        {
            get
            {
                // A missing baud rate is sent as 0; otherwise the baud rate object's ID is sent,
                // not a rate in bits per second.
                return integrationDevice.BaudRate != null ? integrationDevice.BaudRate.ID : 0;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long Parity
        {
            get
            {
                return (long)integrationDevice.Parity;
            }
        }

        /// <summary>
        /// Processor side property.
        /// </summary>
        public long IntegrationDeviceConnectionTypeID
        {
            get
            {
                // The connection type is cast to long, so its underlying numeric code is what gets
                // transferred.
                return (long)integrationDevice.IntegrationDeviceConnectionType;
            }
        }
    }
}
