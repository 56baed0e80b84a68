/*
 * Carries what the resolver needs about one missing sheet area: its id, the floorplan still
 * pointing to it, and the orphaned areas with the hierarchy level they share, from which the
 * resolver derives the floor level two above.
 */
namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity
{
    /// <summary>
    /// Indicates a problem where a floorplan references a sheet area that is missing,
    /// leaving the areas below it orphaned.
    /// This issue contains the id of the missing sheet area, the referencing floorplan,
    /// the ids of the orphaned areas and the hierarchy level at which they are present.
    /// </summary>
    internal record MissingSheetAreaWithOrphanedAreasIntegrityIssue(
        uint MissingAreaId,
        uint OrphanedAreaHierarchyLevel,
        uint ReferencingFloorplanId,
        string ReferencingFloorplanName,
        IEnumerable<uint> OrphanedAreaIds
    )
    {
        /// <summary>
        /// Lists the orphan ids comma-separated, for example 7, 9, 15, and an empty list when there
        /// are none; the resolver logs this text when a repair throws.
        /// </summary>
        public override string ToString()
        {
            string orphanedIds = string.Join(", ", this.OrphanedAreaIds);
            return $"Missing Sheet Area Integrity Issue: [AreaID = {this.MissingAreaId}, OrphanedAreaHierarchyLevel = {this.OrphanedAreaHierarchyLevel}, ReferencingFloorplanID = {this.ReferencingFloorplanId}, ReferencingFloorplanName = {this.ReferencingFloorplanName}, OrphanedAreaIds = {orphanedIds}]";
        }
    }
}
