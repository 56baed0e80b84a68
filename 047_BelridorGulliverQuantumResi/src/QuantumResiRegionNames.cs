/*
 * String table QuantumResiRegionNames: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the region names (each as the views declare them), each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiRegionNames
    {
        public const string SensorSettingsDetailsRegion = "SensorSettingsDetailsRegion";
        public const string SubsystemDetailsRegion = "SubsystemDetailsRegion";
        public const string SubsystemSelectorTreeViewRegion = "SubsystemSelectorTreeViewRegion";
    }
}
