/*
 * Copies a daylighting set-point level assignment's identity, target light level, calibration flag
 * and level. AreaDTO uses it only for an area's first assignment, so the other assignments are not
 * represented.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    public class DaylightingSetPointLevelAssignmentDTO : AsBuiltDomainObjectsBaseDTO
    {
        public DaylightingSetPointLevelAssignmentDTO() { }
        public DaylightingSetPointLevelAssignmentDTO(DaylightingSetPointLevelAssignment daylightingSetPointLevelAssignment) : base(daylightingSetPointLevelAssignment.ObjectType, daylightingSetPointLevelAssignment.Id, daylightingSetPointLevelAssignment.Name)
        {
            TargetLightLevel = daylightingSetPointLevelAssignment.TargetLightLevel;
            IsCalibrated = daylightingSetPointLevelAssignment.IsCalibrated;
            Level = daylightingSetPointLevelAssignment.Level;
        }

        public ushort TargetLightLevel { get; set; }
        public bool IsCalibrated { get; set; }
        public uint Level { get; set; }
    }
}
