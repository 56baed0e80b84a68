/*
 * Describes one integrity issue: a sheet area id that no longer exists, plus the id and name of
 * the floorplan that still references it.
 */
namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity {
	internal record MissingSheetAreaWithoutOrphanedAreasIntegrityIssue(
		uint MissingAreaId,
		uint ReferencingFloorplanId,
		string ReferencingFloorplanName)
	{
		public override string ToString()
		{
			return
				$"Missing Sheet Area Integrity Issue: [AreaID = {MissingAreaId}, ReferencingFloorplanID = {ReferencingFloorplanId}, ReferencingFloorplanName = {ReferencingFloorplanName}]";
		}
	}
}
