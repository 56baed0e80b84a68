/*
 * Repairs one missing-sheet-area issue by deleting the graphical sheet fetched by the referencing
 * floorplan id, and reports the outcome as an ISheetAreaIssueActionTaken. Solve wraps the issue in
 * DeleteProblemGraphicalSheetWithItsChildren and calls Apply, which deletes first and only then
 * builds a DeletedGraphicalSheetAction. If anything in Apply throws, Solve logs the exception and
 * falls back to NotFixed, which yields a NoActionTaken for the same floorplan id and name.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.SheetAreaIntegrity {
	[BelridorLogging]
	internal class MissingSheetAreaWithoutOrphanAreasResolver {
 
		/// <summary>
		///     The logger to use for logging.
		/// </summary>
		private static ILogger<MissingSheetAreaWithoutOrphanAreasResolver> Log
			=> BelridorLogging<MissingSheetAreaWithoutOrphanAreasResolver>.Log;

		/// <summary>
		/// Exceptions from Apply never reach the caller; they are logged and replaced by a
		/// not-fixed result.
		/// </summary>
		public static ISheetAreaIssueActionTaken Solve(MissingSheetAreaWithoutOrphanedAreasIntegrityIssue issue) {
			var program = new DeleteProblemGraphicalSheetWithItsChildren(issue);
			try {
				return program.Apply();
			}
			catch (Exception exception) {
				Log.LogError(exception);
			}
			// Reached only when Apply threw, because a successful Apply returns inside the try.
			return new NotFixed(issue.ReferencingFloorplanId, issue.ReferencingFloorplanName).Apply();
		}

		internal class DeleteProblemGraphicalSheetWithItsChildren {
			private MissingSheetAreaWithoutOrphanedAreasIntegrityIssue ssi;
			public DeleteProblemGraphicalSheetWithItsChildren(MissingSheetAreaWithoutOrphanedAreasIntegrityIssue issue) {
				ssi = issue;
			}

			public ISheetAreaIssueActionTaken Apply() {
				// The lookup uses ReferencingFloorplanId, not the missing area id.
				GraphicalSheet.Fetch(ssi.ReferencingFloorplanId).Delete();
				return GetActionTaken();
			}

			private DeletedGraphicalSheetAction GetActionTaken() {
				return new(ssi.ReferencingFloorplanId, ssi.ReferencingFloorplanName);
			}

			internal sealed record DeletedGraphicalSheetAction : ISheetAreaIssueActionTaken {
				private readonly IBelridorI18NReaderInstance stringManager;

				public DeletedGraphicalSheetAction(uint ProblemGraphicalFloorplanId, string ProblemGraphicalFloorplanName) {
					this.ProblemGraphicalFloorplanId = ProblemGraphicalFloorplanId;
					this.ProblemGraphicalFloorplanName = ProblemGraphicalFloorplanName;
					// The reader instance is fetched once per record and reused on every
					// UserNotificationMessage read.
					stringManager = BelridorI18NReader.GetReader().GetInstance();
				}
				public uint ProblemGraphicalFloorplanId { get; init; }

				public string ProblemGraphicalFloorplanName { get; init; }

				public string LogMessage =>
					$"Deleted problem floorplan with name = {ProblemGraphicalFloorplanName} and id = {ProblemGraphicalFloorplanId}";
				public string UserNotificationMessage =>
					stringManager.GetString(I18NStringKey.DATABASE_FILE_INTEGRITY_DELETED_PROBLEM_GRAPHICAL_FLOORPLAN,ProblemGraphicalFloorplanName);
			}

		}

	}
}
