/*
 * Written here from its one caller, AssignmentCommandParameterHasValidValue (level codes above 100 that a
 * preset may hold instead of a level). Inferred from OccupancyGroup, which stores the same ON/OFF codes in its levels:
 * ON and OFF are 036's OccupancyScenes.OccOn and OccOff.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal enum SceneForManualLoadControlType : uint
    {
        ON = (uint)OccupancyScenes.OccOn,
        OFF = (uint)OccupancyScenes.OccOff
    }
}
