/*
 * Holds a floorplan id and name and turns them into a NoActionTaken outcome; the resolver uses it
 * as the fallback when deleting the problem sheet throws.
 */
namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity {
	internal class NotFixed {
		private uint  graphicalFloorplanId;
		private string graphicalFloorplanName;


		public NotFixed(uint graphicalFloorplanId, string graphicalFloorplanName) {
			this.graphicalFloorplanId = graphicalFloorplanId;
			this.graphicalFloorplanName = graphicalFloorplanName;
		}
	   
		public ISheetAreaIssueActionTaken Apply() {
			return new NoActionTaken(graphicalFloorplanId, graphicalFloorplanName);
		}
	}
}
