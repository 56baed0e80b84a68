/*
 * String table RegionNames: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the region names (each as the views declare them), each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class RegionNames
    {
        public const string LoopLayoutLetterSizeContentRegion = "LoopLayoutLetterSizeContentRegion";
        public const string LoopLayoutTitleBlockRegion = "LoopLayoutTitleBlockRegion";
        public const string OccupancyGroupPresetSelectionRegion = "OccupancyGroupPresetSelectionRegion";
        public const string OccupancyGroupPropertiesRegion = "OccupancyGroupPropertiesRegion";
        public const string PresetAssignmentTreeAndGridRegion = "PresetAssignmentTreeAndGridRegion";
    }
}
