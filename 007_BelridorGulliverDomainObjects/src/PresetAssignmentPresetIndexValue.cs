/*
 * Written here from its one caller, PresetAssignment.DefaultParameters.cs's occupancy-group defaults; inferred: the
 * preset-index values are the occupancy scene codes (036's OccupancyScenes): the Off scene, and for a group whose
 * area has only a vacancy sensor the catalogue's Unaffected code ("not available").
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public enum PresetAssignmentPresetIndexValue
    {
        Off_SceneOff = (int)OccupancyScenes.OFF_SCENE,
        OccupancyGroup_NotAvailable = (int)OccupancyScenes.Unaffected
    }
}
