/*
 * Written for the build: PresetAssignment names its preset-assignment queries through this table, which the first
 * commit declares nowhere. Each value is the member's own name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class StoredProcedures
    {
        internal const string SEL_PRESET_ASSIGNMENTIDS = "SEL_PRESET_ASSIGNMENTIDS";
        internal const string SEL_PRESET_ASSIGNMENTS = "SEL_PRESET_ASSIGNMENTS";
    }
}
