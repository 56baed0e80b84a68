/*
 * Wraps a processor domain object and exposes its addressing, model, communication, serial and
 * network settings as flat long, string and byte-array fields. Every getter reads the wrapped
 * processor at the time it is called. Booleans become 1 or 0 and enums become their numeric codes.
 * Disposal drops the reference, so fields are read before the object is disposed.
 */
using System;
using System.Net;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class ProcessorData: DataObjectBase
    {
        /// <summary>
        /// Null when the wrapped object is not a Processor; every getter dereferences it, so the
        /// constructor's argument must be a Processor.
        /// </summary>
        private Processor processor ;
        public ProcessorData(IDomainObject domainObject) : base(domainObject)
        {
            processor = domainObject as Processor;
        }

        public long? IntegrationId => GetDefaultValue(processor.IntegrationId);
        public long? ModelInfoId => GetDefaultID(processor.ModelInfo);

        public long SerialNumber { get => processor.SerialNumber; }

        public long ProgrammingId { get => processor.ProgrammingId; }

        /// <summary>
        /// Zero-based address of the assigned system, or 0 when none is assigned, so an unassigned
        /// processor and one on the first system both read 0; the uint cast turns a negative value
        /// into its unsigned bit pattern, e.g. -1 becomes 4294967295.
        /// </summary>
        public long System { get => (uint) (processor.ProcessorSystemAssignedTo != null ? processor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased : 0); }

        /// <summary>
        /// Same value as AddressOfProcessorInSystem further down.
        /// </summary>
        public long ProcessorNumberOnSystem { get => processor.AddressOfProcessorInSystemZeroBased; }

        public long LinkNumberOnProc { get => processor.LinkNumber; }

        public long RFDeviceSlot { get => processor.RFDeviceSlot; }

        public long SerialNumberState { get => (int) processor.SerialNumberState; }

        public long HardwareRevision { get => processor.HardwareRevision; }

        /// <summary>
        /// Convert.ToUInt32 maps true to 1 and false to 0; ManualProgrammed, IsSceneSaveEnabled and
        /// DHCPEnabled use the same rule.
        /// </summary>
        public long ModelIsLocked { get => Convert.ToUInt32(processor.ModelIsLocked); }

        public long? CommunicationsMasterDeviceId => GetDefaultID(processor.CommunicationsMasterDevice);

        public long? CommunicationsMasterDeviceType => GetDefaultObjectType(processor.CommunicationsMasterDevice);

        public long NumComponents { get => processor.NumberOfComponents; }

        /// <summary>
        /// Requires ModelInfo and its EnclosureDeviceInfo to be set; DeviceClass reads the same
        /// chain.
        /// </summary>
        public long DeviceType { get => (int) processor.ModelInfo.EnclosureDeviceInfo.DeviceType; }

        public long DeviceClass { get => (int) processor.ModelInfo.EnclosureDeviceInfo.DeviceClassType; }

        public long ManualProgrammed { get => Convert.ToUInt32(processor.IsManuallyProgrammed); }

        public long BACnetID { get => GetDefaultValue(processor.GetBacNetId()); }

        public long Position { get => processor.Position; }

        public string? Notes => GetDefaultValue(processor.Notes);

        public long? PowerSupplyOutputAssignedToId => GetDefaultID(processor.PowerSupplyOutputAssignedTo);

        public long OrderOnCommunicationLink { get => processor.OrderOnCommunicationLink; }

        public long IsSceneSaveEnabled { get => Convert.ToUInt32(processor.IsSceneSaveEnabled); }

        public long AddressOfProcessorInSystem { get => processor.AddressOfProcessorInSystemZeroBased; }

        public string? MacAddress { get => GetDefaultValue(processor.MacAddress); }

        /// <summary>
        /// Address bytes in network order; the length follows the address family, 4 for IPv4 and 16
        /// for IPv6.
        /// </summary>
        public byte[] IPAddress { get => processor.IPAddressForProcessor.GetAddressBytes(); }

        public long? RefSystemId => GetDefaultID(processor.ProcessorSystemAssignedTo);

        public long DHCPEnabled { get => Convert.ToUInt32(processor.DHCPEnabled); }

        public long RS232ConnectionType { get => (uint)processor.RS232ConnectionType; }

        public long RS232Baudrate { get => processor.BaudRate; }

        public long RS232Parameters { get => processor.RS232Parameters; }

        public string Xid { get => processor.Xid; }

        /// <summary>
        /// Uses BelridorParent's name only when the processor has a parent panel that is not a
        /// container panel and its enclosure device type is a clear-connect gateway; in every other
        /// case, including no parent panel, the base name is kept.
        /// </summary>
        public override string Name
        {
            get
            {
                Enclosure? parentPanel = processor.ParentPanel;
                if (parentPanel != null && !parentPanel.IsContainerPanel && processor.EnclosureDeviceType.IsClearConnectGateway())
                {
                    return processor.BelridorParent.Name;
                }
                return base.Name;
            }
        }

        /// <summary>
        /// Clears the reference only on explicit disposal and only while isDisposed is false;
        /// base.Dispose runs in both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    processor = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
