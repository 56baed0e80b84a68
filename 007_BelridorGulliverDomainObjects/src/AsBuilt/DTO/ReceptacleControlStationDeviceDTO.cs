/*
 * Extends the control-station device snapshot with a receptacle's switch leg, its fixture
 * assignment id and its default floor-plan graphic.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace AsBuilt.DTO
{
    public class ReceptacleControlStationDeviceDTO : ControlStationDeviceDTO
    {
        public ReceptacleControlStationDeviceDTO() { }
        /// <summary>
        /// The base constructor runs first and fills every common device field; the
        /// receptacle-specific fields are added after it.
        /// </summary>
        public ReceptacleControlStationDeviceDTO(ReceptacleControlStationDevice ldReceptacle) : base(ldReceptacle)
        {
            var fixtureAssignment = ldReceptacle.AssociatedFixtureAssignment;
            var switchLeg = ldReceptacle.AssociatedSwitchLeg;
            ConnectedReceptacleSwitchLeg = new SwitchLegDTO(switchLeg);
            ReceptacleFixtureAssignmentID = fixtureAssignment.Id;
            // The graphic stays null when the receptacle has no default graphical object.
            if (ldReceptacle.DefaultAssignedGraphicalObject != null)
            {
                var graphicalControlStation = ldReceptacle.DefaultAssignedGraphicalObject as GraphicalControlStation;
                GraphicalControlStation = new GraphicalControlStationDTO(graphicalControlStation);
            }
        }

        public SwitchLegDTO ConnectedReceptacleSwitchLeg { get; set; }
        public uint ReceptacleFixtureAssignmentID { get; set; }
        public GraphicalControlStationDTO GraphicalControlStation { get; set; }
    }
}
