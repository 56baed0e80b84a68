/*
 * Written here from its one caller, Scene's UpdateOccupancyLevelOnSceneDeletion (the level an
 * occupancy group falls back to when its scene is deleted); inferred: each kind is the off scene of 036's
 * OccupancyScenes, the code OccupancyScenesExtended gives area scene 0 and falls back to.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class OccupancyConstants
    {
        public enum OccupancyTypes : uint
        {
            OFF = (uint)OccupancyScenes.OFF_SCENE,
            OFFEXTENDED = (uint)OccupancyScenes.OFF_SCENE,
            OFFEBEXTENDED = (uint)OccupancyScenes.OFF_SCENE
        }
    }
}
