/*
 * Runs one room migration as a background process. The constructor parses and stores the startup
 * arguments and builds an OnPremRoomMigrationHelper bound to them. Execute then drives
 * MigrateToBelridorConnect through the open, the processor URL reset, the clearing of the place and
 * the flag, and the save. Each stage reports a numbered step out of TotalMigrationSteps to the
 * pipe, and the run stops at the first failure, leaving an error message for FinalizeAndCleanup.
 * The methods below act on the project that OpenTemplatedSystem opened, through Project.Instance
 * and the room's stored records, so they are valid only after a successful open.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Interfaces;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.ProcessorTransfer.BulkRemoteTransfer;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
	/// <summary>
	/// Background service that migrates a single on-prem (server mode) Quantum room to a
	/// Belridor Connect project: the room is opened in background-service mode, its server-mode
	/// cloud URLs are cleared on the activated processors, the on-prem place
	/// association (PlaceXid) is removed, the IsOnPremProject flag is cleared, and the migrated
	/// room is saved back and sent to CSS.
	/// </summary>
	[BelridorLogging]
	public class BulkMigrationToBelridorConnectFromServerModeViaBackgroundService : DesignerAsBackgroundServiceForTemplatedSystem
	{
		// Total number of progress steps shown in the UI pop-up.
		private const int TotalMigrationSteps = 4;

		/// <summary>
		/// Assigned to OperationName in the constructor and handed to the helper, where it prefixes
		/// every log entry.
		/// </summary>
		private const string BulkMigrationToBelridorConnectFromServerModeOperationName = "Bulk Migration to Belridor Connect";

		/// <summary>
		/// Built in the constructor once the arguments are parsed, so it holds the same cluster id
		/// and package path that this class validates and logs.
		/// </summary>
		private OnPremRoomMigrationHelper migrationHelper;

		// Validation error for when one or more procs could not be reset to Belridor Connect.
		private static string ServerModeUrlsNotClearedError => BelridorI18NReader.GetReader().GetInstance()
			.GetString((I18NStringKey)"bulkMigrationToBelridorConnect.systemResult.urlsNotClearedError", null);

		// Validation error for when the room could not be converted to a Belridor Connect project.
		private static string ServerModeFlagNotClearedError => BelridorI18NReader.GetReader().GetInstance()
			.GetString((I18NStringKey)"bulkMigrationToBelridorConnect.systemResult.serverModeFlagNotClearedError", null);

		/// <param name="args">
		/// Supported arguments:
		/// <list type="bullet">
		///   <item><description><c>-SystemId=[guid]</c> — template system cluster id of the room; required.</description></item>
		///   <item><description><c>-PlaceId=[guid]</c> — place id of the room; required.</description></item>
		///   <item><description><c>-localPackagePath=[path]</c> — optional path to the on-prem local package; when provided the migrated room is written back into it.</description></item>
		/// </list>
		/// </param>
		public BulkMigrationToBelridorConnectFromServerModeViaBackgroundService(string[] args, IUserManager userManager)
			: base(args, userManager)
		{
			// Args is supplied through the base constructor; without it there is nothing to parse,
			// so construction fails before OperationName or the helper is set.
			if (this.Args == null)
			{
				throw new ArgumentException(null, nameof(args));
			}

			OperationName = BulkMigrationToBelridorConnectFromServerModeOperationName;

			// Missing -SystemId= or -PlaceId= values come back as Guid.Empty rather than throwing;
			// ValidateParsedArguments rejects them when Execute runs, so a bad command line still
			// produces a reported result.
			RoomMigrationArguments roomArgs = OnPremRoomMigrationHelper.ParseArguments(this.Args);
			systemClusterId = roomArgs.SystemClusterId;
			placeId = roomArgs.PlaceId;
			localPackagePath = roomArgs.LocalPackagePath;

			// Must follow the assignments above, because the helper copies these values at
			// construction and never reads them again.
			migrationHelper = new OnPremRoomMigrationHelper(this.OperationName, this.systemClusterId, this.localPackagePath);
		}

		/// <inheritdoc />
		/// <remarks>
		/// Also initializes the OnPremSupport container.
		/// </remarks>
		protected override void InitializeContainers()
		{
			base.InitializeContainers();
			OnPremSupportContainer.Init(null);
		}

		/// <summary>
		/// Background execution
		/// </summary>
		protected override void Execute()
		{
			MigrateToBelridorConnect();
		}

		/// <summary>
		/// Migrates a single on-prem room to Belridor Connect:
		/// 1. Open the room in background-service project mode with templated system files.
		/// 2. Clear the server-mode cloud URLs on every activated processor.
		/// 3. Remove the room's PlaceXid and clear IsOnPremProject so it becomes a Belridor Connect project.
		/// 4. Save the project, write it back into the local package (when supplied) and send
		///    the migrated room to CSS, tagged with the migration operation.
		/// </summary>
		private void MigrateToBelridorConnect()
		{
			bool success = false;
			string errorMessage = null;

			Log.LogInformation("Bulk Migration to Belridor Connect | Begins | SystemClusterId: {SystemClusterId} PlaceId: {PlaceId} LocalPackagePath: {LocalPackagePath}",
				systemClusterId, placeId, localPackagePath);

			// Validate the arguments parsed in the constructor.
			string parsedArgumentError = ValidateParsedArguments();
			// This failure happens before the try, so the finally below will not run; the method
			// must call FinalizeAndCleanup itself before returning.
			if (parsedArgumentError != null)
			{
				errorMessage = parsedArgumentError;
				Log.LogError("Bulk Migration to Belridor Connect | Argument validation failed: {Error}", errorMessage);
				FinalizeAndCleanup(success, errorMessage, CleanUp);
				return;
			}

			try
			{
				// Opening the room.
				WriteProgressToPipe(TotalMigrationSteps, 1, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"bulkMigrationToBelridorConnect.progress.openingRoom", null), true);
				(bool success, SystemSessionError<ISystemSessionError> error) openResult = OpenTemplatedSystem();
				bool openOnPremRoomToMigrateSuccess = openResult.success;
				SystemSessionError<ISystemSessionError> sessionError = openResult.error;
				if (!openOnPremRoomToMigrateSuccess)
				{
					// Prefers the session's own error type; when the open result carries no error
					// object, the generic open-room message is reported instead. The return still
					// passes through the finally, which reports the failure.
					errorMessage = sessionError?.ErrorType ?? OnPremRoomMigrationHelper.OpenRoomFailedError;
					Log.LogError("Bulk Migration to Belridor Connect | Room open failed for {SystemClusterId}: {Error}", systemClusterId, errorMessage);
					return;
				}

				// Mark the model view cache as ready for the opened room.
				ModelViewCache.IsReady = true;

				// A room that is already off-premises counts as success: the run ends here without
				// touching processors or saving, and the finally reports success with no error
				// message.
				if (!Project.Instance.IsOnPremProject)
				{
					success = true;
					Log.LogInformation("Bulk Migration to Belridor Connect | [{SystemClusterId}] Room is already a Belridor Connect project; nothing to migrate.",
						systemClusterId);
					return;
				}

				// Reset every activated processor's cloud URL to Belridor Connect.
				WriteProgressToPipe(TotalMigrationSteps, 2, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"bulkMigrationToBelridorConnect.progress.clearingProcessorUrls", null), true);
				// If this fails, the PlaceXid and flag steps below are never reached, so the
				// room's stored on-prem data stays unchanged.
				if (!migrationHelper.ConfigureProcessorUrls(clearServerModeUrls: true, currentApplicationMode))
				{
					errorMessage = ServerModeUrlsNotClearedError;
					Log.LogError("Bulk Migration to Belridor Connect | [{SystemClusterId}] One or more processors could not be reset to Belridor Connect; the room was left in server mode. See this system cluster's log for processor details.",
						systemClusterId);
					return;
				}

				WriteProgressToPipe(TotalMigrationSteps, 3, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"bulkMigrationToBelridorConnect.progress.migratingRoom", null), true);

				// Remove the on-prem place association (cloud place id) from the opened room
				// before the flag update and save, so the migrated room carries no
				// stale server-mode place reference.
				ClearPlaceXidOnRoom();

				// Clear IsOnPremProject so the room becomes a Belridor Connect project.
				if (!MigrateRoomToBelridorConnect())
				{
					// The cause is logged inside MigrateRoomToBelridorConnect; here only the
					// user-facing error string is set before the finally reports failure.
					errorMessage = ServerModeFlagNotClearedError;
					return;
				}

				// Save the migrated room back into the local package and send it to CSS.
				WriteProgressToPipe(TotalMigrationSteps, 4, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"bulkMigrationToBelridorConnect.progress.savingRoom", null), true);
				// SaveMigratedRoom logs and swallows its own failures and returns nothing, so
				// reaching the next line marks the run successful even when the local write-back
				// or the CSS upload failed.
				migrationHelper.SaveMigratedRoom(VersionOperationTypes.MigrateToBelridorConnect, openedSystemFilePath);

				success = true;
				Log.LogInformation("Bulk Migration to Belridor Connect | Completed successfully for {SystemClusterId}.",
					systemClusterId);
			}
			catch (Exception ex)
			{
				// Any exception from the steps above, including one thrown while writing the
				// cleared place record, ends the run with the exception message as its error.
				errorMessage = ex.Message;
				Log.LogError(ex, "Bulk Migration to Belridor Connect | Unhandled exception for {SystemClusterId}.", systemClusterId);
			}
			finally
			{
				// Runs on every path inside the try, including the early returns, so each run
				// reports exactly one result; success stays false unless a branch set it.
				FinalizeAndCleanup(success, errorMessage, CleanUp);
			}
		}

		/// <summary>
		/// Checks that the constructor parsed all required arguments.
		/// </summary>
		/// <returns>The operation error string when an argument is missing, otherwise null.</returns>
		private string ValidateParsedArguments()
		{
			// Both ids must be non-empty, while the local package path is optional and not
			// checked. For example, a command line with -PlaceId= but no -SystemId= leaves
			// systemClusterId as Guid.Empty and yields the retry-or-contact-support error.
			if (systemClusterId != Guid.Empty && placeId != Guid.Empty)
			{
				return null;
			}

			Log.LogError("Bulk Migration to Belridor Connect | Missing or invalid subprocess arguments. SystemClusterId='{SystemClusterId}', PlaceId='{PlaceId}', LocalPackagePath='{LocalPackagePath}'.",
				systemClusterId, placeId, localPackagePath);
			return OnPremRoomMigrationHelper.RetryOrContactSupportError;
		}

		/// <summary>
		/// Converts the opened on-prem room into a Belridor Connect project by recording a
		/// version-history entry and clearing IsOnPremProject (persisted through the
		/// project preferences).
		/// </summary>
		/// <returns>True when the flag was cleared and saved; otherwise false.</returns>
		internal bool MigrateRoomToBelridorConnect()
		{
			//Update on prem flag to mark it as a belridor connect project i.e., no longer associated to an on-prem place.

			try
			{
				// The version record is written before the flag changes; if writing it throws, the
				// flag is never cleared and the method returns false.
				DomainObjects.VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.MigrateToBelridorConnect);
				Project.Instance.IsOnPremProject = false;
                // This save is what persists the cleared flag; if it throws, the method returns
                // false even though the in-memory flag is already false.
                Singleton<PreferenceManager>.Instance.SaveProjectPreferences();
            }
            catch(Exception applyFlagChangeEx)
			{
				Log.LogError(applyFlagChangeEx, "Bulk Migration to Belridor Connect | [{SystemClusterId}] Failed to convert the room out of server mode; the migration was stopped.", systemClusterId);
                return false;
            }

			// Reads the flag again after the save, so a value that did not stay cleared also
			// counts as failure.
			if (Project.Instance.IsOnPremProject)
			{
				Log.LogError("Bulk Migration to Belridor Connect | [{SystemClusterId}] Room still reports as a server-mode project after clearing IsOnPremProject; the migration was stopped.",
					systemClusterId);
                return false;
			}

			Log.LogInformation("Bulk Migration to Belridor Connect | [{SystemClusterId}] Room migrated to Belridor Connect; IsOnPremProject saved to the room database.",
				systemClusterId);
			
			return true;
        }

		/// <summary>
		/// Removes the on-prem place association from the opened room: when the room's
		/// OnPremIntegrationDetails record holds a PlaceXid (cloud place id), the record is
		/// deleted and replaced with one that has no PlaceXid. A room with no PlaceXid is
		/// left untouched. A failure is logged but does not cancel the migration.
		/// </summary>
		internal void ClearPlaceXidOnRoom()
		{
			// Fetch may return no record; the null-conditional turns that into a null PlaceXid,
			// which is handled the same way as an empty one.
			string existingPlaceXid = OnPremIntegrationDetails.Fetch()?.PlaceXID;
			if (string.IsNullOrEmpty(existingPlaceXid))
			{
				Log.LogInformation("Bulk Migration to Belridor Connect | [{SystemClusterId}] Room records no PlaceXid; nothing to clear.",
					systemClusterId);
				return;
			}

			// Delete reports failure by returning false; in that case the room keeps its old
			// record and the migration goes on.
			if (!OnPremIntegrationDetails.Delete())
			{
				Log.LogError("Bulk Migration to Belridor Connect | [{SystemClusterId}] Could not clear PlaceXid {ExistingPlaceXid} from the room. The migration continues with the room still naming the server-mode place.",
					systemClusterId, existingPlaceXid);
				return;
			}

			Log.LogInformation("Bulk Migration to Belridor Connect | [{SystemClusterId}] Clearing PlaceXid {ExistingPlaceXid} from the room.",
				systemClusterId, existingPlaceXid);

			// The replacement is built fresh, so apart from the null PlaceXID its properties start
			// at their defaults rather than being copied from the deleted record.
			OnPremIntegrationDetails clearedPlaceXidDetails = new OnPremIntegrationDetails
			{
				PlaceXID = null
			};
			// Write is outside any try here, so an exception from it reaches
			// MigrateToBelridorConnect, whose catch ends the run as failed before the flag is
			// cleared.
			clearedPlaceXidDetails.Write();
		}

		/// <summary>Named logger that attributes events to this background-service class.</summary>
		private static ILogger<BulkMigrationToBelridorConnectFromServerModeViaBackgroundService> Log => BelridorLogging<BulkMigrationToBelridorConnectFromServerModeViaBackgroundService>.Log;
	}
}
