/*
 * Flattens an Area into a transfer object. It copies the area's flags and multiplier, wraps each
 * associated GraphicalArea in a GraphicalAreaDTO, and captures the first daylighting set-point
 * assignment and the area template. IsStandAlone is worked out by scanning every device, sensor
 * base and switch leg that GetAllDevicesAndSwitchLegs gathers.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;


namespace AsBuilt.DTO
{
    public class AreaDTO : AsBuiltDomainObjectsBaseDTO
    {
        public AreaDTO() { }
        public AreaDTO(Area area) : base(area.ObjectType, area.Id, area.Name)
        {
            this.IsWarehouseArea = area.IsWarehouseArea;
            this.MultiplierCount = area.MultiplierCount;
            this.GraphicalAreas = new List<GraphicalAreaDTO>();

            foreach (var graphicalArea in area.GetAssociatedGraphicalObjects().OfType<GraphicalArea>())
            {
                this.GraphicalAreas.Add(new GraphicalAreaDTO(graphicalArea));
            }
            // True only when no gathered object reports itself non-standalone. An area with no
            // devices, sensors or switch legs therefore gives true, while one non-standalone
            // switch leg among ten standalone devices gives false.
            this.IsStandAlone = !GetAllDevicesAndSwitchLegs(area)
                                    .Any(device => !device.IsStandaloneDevice());
            // Only the first assignment is kept; when there is none, the property stays null.
            var firstAssignment = area.GetChildDaylightingSetPointLevelAssignments().FirstOrDefault();
            if (firstAssignment != null)
            {
                FirstDaylightingSetPointLevelAssignment = new DaylightingSetPointLevelAssignmentDTO(firstAssignment);
            }
            AssociatedAreaTemplate = new AreaTemplateDTO(area.AssociatedAreaTemplate);
        }

        public bool IsWarehouseArea { get; set; }
        public uint SceneControllerId { get; set; }
        public int MultiplierCount { get; set; }
        public List<GraphicalAreaDTO> GraphicalAreas { get; set; }
        public bool IsStandAlone { get; set; }
        public DaylightingSetPointLevelAssignmentDTO FirstDaylightingSetPointLevelAssignment { get; set; }
        public AreaTemplateDTO AssociatedAreaTemplate { get; set; }
        public List<RFIDTO> RFIs { get; set; }

        /// <summary>
        /// Puts devices, sensor bases and switch legs into one list so that a single predicate can
        /// test them all.
        /// </summary>
        private List<ProjectDomainObjectBase> GetAllDevicesAndSwitchLegs(Area area)
        {
            var allObjects = new List<ProjectDomainObjectBase>();
            allObjects.AddRange(area.GetAllDevices());
            allObjects.AddRange(area.GetAllSensorBases(true));
            allObjects.AddRange(area.GetAllSwitchLegs());

            return allObjects;
        }
    }
}
