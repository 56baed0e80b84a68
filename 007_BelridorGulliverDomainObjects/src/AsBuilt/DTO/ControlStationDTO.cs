/*
 * Builds a control station's transfer object: its third-party receptacle flag, its default
 * floor-plan graphic when present, and one DTO per control-station device. Receptacle devices get
 * a ReceptacleControlStationDeviceDTO so their switch leg, fixture assignment and graphic are
 * captured too; all other devices get the base ControlStationDeviceDTO.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    public class ControlStationDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ControlStationDTO() { }
        public ControlStationDTO(ControlStation controlStation): base(controlStation.ObjectType, controlStation.Id, controlStation.Name)
        {
            IsThirdPartyReceptacle = controlStation.IsThirdPartyReceptacle;
            if (controlStation.DefaultAssignedGraphicalObject != null)
            {
                // A default graphical object is assumed to be a GraphicalControlStation; any other
                // type makes this cast throw.
                var graphicalControlStation = (GraphicalControlStation)controlStation.DefaultAssignedGraphicalObject;
                GraphicalControlStation = new GraphicalControlStationDTO(graphicalControlStation);
            }

            ControlStationDevices = new List<ControlStationDeviceDTO>();
            foreach (var controlStationDevice in controlStation.GetControlStationDevices())
            {
                ControlStationDeviceDTO controlStationDeviceDTO;
                // The subtype test must come first, since a receptacle device is also a
                // ControlStationDevice and would otherwise lose its receptacle data.
                if (controlStationDevice is ReceptacleControlStationDevice receptacleControlStationDevice)
                {
                    controlStationDeviceDTO = new ReceptacleControlStationDeviceDTO(receptacleControlStationDevice);
                }
                else
                {
                    controlStationDeviceDTO = new ControlStationDeviceDTO(controlStationDevice);
                }
                ControlStationDevices.Add(controlStationDeviceDTO);
            }
        }

        public bool IsThirdPartyReceptacle { get; set; }
        public List<ControlStationDeviceDTO> ControlStationDevices { get; set; }
        public GraphicalControlStationDTO GraphicalControlStation { get; set; }
    }
}
