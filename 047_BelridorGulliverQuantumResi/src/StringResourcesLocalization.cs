/*
 * String table StringResourcesLocalization: the generated table is absent from the first commit, so it is written here
 * in its plainest working form (as 007's VisualId): each member a string key equal to its own name. Only the members
 * that the callers name are listed (the floor plan's replace-item dialog title). FloorPlanViewModel.ReplaceAndImport's dropped using
 * named QuantumResi.Resources.StringResources; a namespace QuantumResi.Resources would hide the Resources aliases and
 * properties that 80 lines of this assembly name, so the table stands in the root namespace.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class StringResourcesLocalization
    {
        public const string ReplaceItemHeaderRD1422 = "ReplaceItemHeaderRD1422";
    }
}
