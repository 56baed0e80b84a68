/*
 * Takes a snapshot of a control-station device: its model info id and flags, standalone state,
 * template and communications link node ids, a SensorBaseDTO per sensor, and its emergency,
 * thermostat, notes and button-kit details. Load control-station devices also record the ids of
 * every fixture assignment across their switch legs. ReceptacleControlStationDeviceDTO extends
 * this class, and ControlStationDTO chooses between the two for each device.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;
using static Belridor.Gulliver.DomainObjects.FloorPlan.ConnectableInfo;
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    public class ControlStationDeviceDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ControlStationDeviceDTO() { }
        public ControlStationDeviceDTO(ControlStationDevice controlStationDevice): base(controlStationDevice.ObjectType, controlStationDevice.Id, controlStationDevice.Name)
        {
            ModelInfoId = controlStationDevice.ModelInfo.Id;
            IsReceptacleLoadDevice = controlStationDevice.ModelInfo.IsReceptacleLoadDevice;
            // Taken from AsBuiltUtility.IsStandaloneDevice, the same test AreaDTO applies
            // to every device in an area.
            IsStandAlone = AsBuiltUtility.IsStandaloneDevice(controlStationDevice);
            IsAutoAddedWithLoad = controlStationDevice.IsAutoAddedWithLoad;
            AssociatedTemplateId = controlStationDevice?.AssociatedTemplate?.Id;
            // Null when the device has no link node to a communications master.
            if (controlStationDevice.LinkNodeToCommunicationsMasterDevice != null)
            {
                LinkNodeToCommunicationsMasterDeviceId = controlStationDevice.LinkNodeToCommunicationsMasterDevice.Id;
            }

            Sensors = new List<SensorBaseDTO>();
            foreach (var sensor in controlStationDevice.GetSensors())
            {
                Sensors.Add(new SensorBaseDTO(sensor));
            }

            // Only load control-station devices fill this list; for every other device it stays
            // null. For example, two switch legs with three and two fixture assignments give five
            // ids, in switch-leg order.
            if (controlStationDevice is LoadControlStationDevice loadControlStationDevice)
            {
                var switchLegFixtureAssignments = loadControlStationDevice.GetDeviceSwitchLegs()
                    .SelectMany(swl => swl.GetFixtureAssignments()).ToList();
                DeviceSwitchLegFixtureAssignmentIds = switchLegFixtureAssignments.Select(fas => fas.Id).ToList();
            }

            IsMyRoomPalladiomThermostat = controlStationDevice.IsMyRoomPalladiomThermostat;
            // Without a selected controller, the id stays at the uint default of zero.
            if (controlStationDevice.SelectedFanCoilUnitController != null)
            {
                SelectedFanCoilUnitControllerId = controlStationDevice.SelectedFanCoilUnitController.Id;
            }

            IsAuto = controlStationDevice.IsAuto;
            Notes = controlStationDevice.Notes;
            Comments = controlStationDevice.Comments;
            IsEmergencyController = controlStationDevice.IsEmergencyController;
            IsAnyNonSmartEmergencyLoadAssigned = controlStationDevice.IsAnyNonSmartEmergencyLoadAssigned;
            CustomButtonKitModelNumber = controlStationDevice.CustomButtonKitModelNumber;
        }

        public string CustomButtonKitModelNumber { get; set; }
        public bool IsReceptacleLoadDevice { get; set; }
        public uint? AssociatedTemplateId { get; set; }
        public bool IsAutoAddedWithLoad { get; set; }
        public uint? LinkNodeToCommunicationsMasterDeviceId { get; set; }
        public bool IsAuto { get; set; }
        public string Notes { get; set; }
        public string Comments { get; set; }
        public bool IsEmergencyController { get; set; }
        public bool IsAnyNonSmartEmergencyLoadAssigned { get; set; }
        public List<SensorBaseDTO> Sensors { get; set; }
        public List<uint> DeviceSwitchLegFixtureAssignmentIds { get; set; }
        public uint ModelInfoId { get; set; }
        public bool IsMyRoomPalladiomThermostat { get; set; }
        public uint SelectedFanCoilUnitControllerId { get; set; }
        public bool IsStandAlone { get; set; }
        /// <summary>
        /// Not filled by this constructor; it stays null until something assigns a
        /// DeviceConnectionInfo to it.
        /// </summary>
        public DeviceConnectionInfo ConnectionOwnerInfo { get; set; }
    }
}
