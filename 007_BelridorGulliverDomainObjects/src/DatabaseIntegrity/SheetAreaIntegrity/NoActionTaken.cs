/*
 * Outcome reported when a floorplan could not be repaired. It carries the floorplan id and name,
 * puts both into a log line that asks for a support file, and gives the user a translated no-fix
 * message built from the name.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity {
	internal sealed record NoActionTaken : ISheetAreaIssueActionTaken {
		private readonly IBelridorI18NReaderInstance stringManager;

		public NoActionTaken(uint ProblemGraphicalFloorplanId, string ProblemGraphicalFloorplanName) {
			this.ProblemGraphicalFloorplanId = ProblemGraphicalFloorplanId;
			this.ProblemGraphicalFloorplanName = ProblemGraphicalFloorplanName;
			stringManager = BelridorI18NReader.GetReader().GetInstance();
		}

		public uint ProblemGraphicalFloorplanId { get; init; }
		public string ProblemGraphicalFloorplanName { get; init; }

		public string LogMessage =>
			$"No corrective action could be taken For graphical floorplan with id {ProblemGraphicalFloorplanId} and name {ProblemGraphicalFloorplanName}. Please create a support file and contact Belridor Tech Support.";
		/// <summary>
		/// GetString runs on every read, using the reader captured in the constructor.
		/// </summary>
		public string UserNotificationMessage =>
			stringManager.GetString(I18NStringKey.DATABASE_FILE_INTEGRITY_NO_FIX_AVAILABLE,ProblemGraphicalFloorplanName);
	}
}
