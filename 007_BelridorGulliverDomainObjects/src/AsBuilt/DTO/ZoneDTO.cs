/*
 * Snapshots a zone's number, control type, raise/lower configuration, description and stand-alone
 * status through its constructor. The switch legs are filled only by a separate call to
 * SetAssignedSwitchLegs. A ZoneDTO made by the constructor alone, as SwitchLegDTO does for its
 * associated zone, therefore has SwitchLegs null.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built data of a zone
    /// </summary>
    public class ZoneDTO : AsBuiltDomainObjectsBaseDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneDTO"/> class.
        /// </summary>
        public ZoneDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneDTO"/> class.
        /// </summary>
        /// <param name="zone">The source zone</param>
        public ZoneDTO(Zone zone)
            : base(zone.ObjectType, zone.Id, zone.Name)
        {
            ZoneNumber = zone.ZoneNumber;
            ControlType = zone.ControlType;
            // True when at least one assigned zone control UI has a stand-alone communications
            // master device; a zone with no such UIs gives false.
            IsStandAlone = zone.GetAllAssignedZoneControlUIs().Any(zcUI => AsBuiltUtility.IsStandaloneDevice(zcUI.CommunicationsMasterDevice));
            RaiseLowerConfiguration = zone.RaiseLowerConfiguration;
            ZoneDescription = zone.ZoneDescription;
        }

        public uint ZoneNumber { get; set; }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType ControlType { get; set; }

        public RaiseLowerConfiguration RaiseLowerConfiguration { get; set; }

        public string ZoneDescription { get; set; }

        public bool IsStandAlone { get; set; }

        public List<SwitchLegDTO> SwitchLegs { get; set; }

        /// <summary>
        /// Fills the switch legs assigned to the zone
        /// </summary>
        /// <param name="zone">The zone</param>
        public void SetAssignedSwitchLegs(Zone zone)
        {
            // Each call replaces the list, so repeated calls never duplicate entries, and zonables
            // other than switch legs are skipped.
            SwitchLegs = new List<SwitchLegDTO>();
            foreach (SwitchLeg switchLeg in zone.GetAssignedZonables().OfType<SwitchLeg>())
            {
                SwitchLegDTO switchLegDTO = new SwitchLegDTO(switchLeg);
                SwitchLegs.Add(switchLegDTO);
            }
        }
    }
}
