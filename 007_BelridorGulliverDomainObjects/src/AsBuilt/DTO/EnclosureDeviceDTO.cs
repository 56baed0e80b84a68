/*
 * Captures one module inside a panel: its position, model id, parent name, role flags, optional
 * link to a communications master, an optional nested sensor and the ids of its available options.
 * Everything is read in the constructor from the live EnclosureDevice, and EnclosureDTO builds one
 * of these per child device.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsBuilt.DTO
{
    public class EnclosureDeviceDTO : AsBuiltDomainObjectsBaseDTO
    {
        public EnclosureDeviceDTO() { }

        public EnclosureDeviceDTO(EnclosureDevice enclosureDevice) : base(enclosureDevice.ObjectType, enclosureDevice.Id, enclosureDevice.Name)
        {
            Position = enclosureDevice.Position;
            IsProcessor = enclosureDevice.IsProcessor;
            // ModelInfo and BelridorParent are dereferenced without checks, so a device being
            // exported must have both.
            HasEnclosureDeviceInfo = enclosureDevice.ModelInfo.EnclosureDeviceInfo != null;
            BelridorParentName = enclosureDevice.BelridorParent.Name;
            ModelInfoId = enclosureDevice.ModelInfo.Id;
            IsStandAlone = AsBuiltUtility.IsStandaloneDevice(enclosureDevice);
            // Left null, not 0, when the device has no communications master link.
            if (enclosureDevice.LinkNodeToCommunicationsMasterDevice != null) { LinkNodeToCommunicationsMasterDeviceId = enclosureDevice.LinkNodeToCommunicationsMasterDevice.Id; }
            IsEmergencyController = enclosureDevice.IsEmergencyController;
            IsAnyNonSmartEmergencyLoadAssigned = enclosureDevice.IsAnyNonSmartEmergencyLoadAssigned;
            if (enclosureDevice.Sensor != null){ Sensor = new SensorBaseDTO(enclosureDevice.Sensor); }
            // Option ids are widened to uint? to match the property's element type, in the order
            // GetAvailableOptions returns them.
            AvailableOptionIds = enclosureDevice.GetAvailableOptions().Select(ao => (uint?)ao.Id).ToList();
        }
        public UInt32 ModelInfoId { get; set; }
        public bool HasEnclosureDeviceInfo { get; set; }
        public UInt32? LinkNodeToCommunicationsMasterDeviceId { get; set; }
        public bool IsEmergencyController { get; set; }
        public SensorBaseDTO Sensor { get; set; }
        public string BelridorParentName { get; set; }
        public bool IsAnyNonSmartEmergencyLoadAssigned { get; set; }
        public List<UInt32?> AvailableOptionIds { get; set; }
        public UInt32 Position { get; set; }
        public bool IsStandAlone { get; set; }
        /// <summary>
        /// The constructor never sets this, so it stays null unless assigned afterwards.
        /// </summary>
        public DeviceConnectionInfo ConnectionOwnerInfo { get; set; }
        public bool IsProcessor { get; set; }
    }
}
