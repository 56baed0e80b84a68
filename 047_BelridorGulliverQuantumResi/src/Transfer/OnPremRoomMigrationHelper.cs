/*
 * Holds the steps shared by the on-prem room migration operations: static argument parsing and
 * error strings, plus an instance bound to one run's operation name, cluster id and package path.
 * Callers parse the arguments, construct the helper with the parsed values, open the room, call
 * ConfigureProcessorUrls and then SaveMigratedRoom. SaveMigratedRoom saves the project, optionally
 * exports it into the local package through UpdateRoomInLocalPackage, and uploads it, with the
 * export result deciding whether the upload is marked as a local update. Failures are logged under
 * the operation name rather than thrown; ConfigureProcessorUrls reports through its return value,
 * and SaveMigratedRoom reports nothing to its caller.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.IO;
using System.Threading.Tasks;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.BelteVan.Interfaces;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.ProcessorTransfer.BulkRemoteTransfer;
using Microsoft.Extensions.Logging;
using Project = Belridor.Gulliver.DomainObjects.Project;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
	/// <summary>
	/// Shared helper for the on-prem room migration operations.
	/// One instance per operation run: it carries the operation name, system
	/// cluster id and local package path (fixed at construction). Composes
	/// argument parsing, processor URL configuration and project save /
	/// local-package write-back / CSS upload behind a single reusable surface.
	/// </summary>
	[BelridorLogging]
	internal sealed class OnPremRoomMigrationHelper
	{
		/// <summary>
		/// Used only as the {Operation} prefix in log messages.
		/// </summary>
		private readonly string operationLogName;
		private readonly Guid systemClusterId;
		private readonly string localPackagePath;

		/// <summary>
		/// Creates a helper for one operation run, holding the operation name,
		/// system cluster id and local package path.
		/// </summary>
		/// <param name="operationLogName">Human-readable operation name used as a log prefix.</param>
		/// <param name="systemClusterId">Template system cluster id of the room being operated on.</param>
		/// <param name="localPackagePath">Optional path to the on-prem local package; when set, the saved room is also written back into it.</param>
		public OnPremRoomMigrationHelper(string operationLogName, Guid systemClusterId, string localPackagePath)
		{
			this.operationLogName = operationLogName;
			this.systemClusterId = systemClusterId;
			this.localPackagePath = localPackagePath;
		}

		// True when the service was launched with a local package to be
		// rewritten afterwards; false when no package was supplied.
		private bool IsLocalPlacePackage => !string.IsNullOrWhiteSpace(localPackagePath);

		#region - Error strings -

		/// <summary>Validation error string for the operation when the room could not be opened.</summary>
		public static string OpenRoomFailedError => BelridorI18NReader.GetReader().GetInstance()
			.GetString((I18NStringKey)"bulkOperation.systemResult.openRoomFailedError", null);

		/// <summary>Error string for the operation when the background service hit an unexpected failure (e.g. missing args).</summary>
		public static string RetryOrContactSupportError => BelridorI18NReader.GetReader().GetInstance()
			.GetString((I18NStringKey)"bulkOperation.systemResult.retryOrContactSupportError", null);

		#endregion - Error strings -

		#region - Argument parsing -

		/// <summary>
		/// Parses the common on-prem room migration startup arguments:
		/// <c>-SystemId=</c>, <c>-PlaceId=</c>, <c>-localPackagePath=</c> and
		/// <c>-PlaceXid=</c>. Missing values default to empty; the caller validates.
		/// </summary>
		public static RoomMigrationArguments ParseArguments(DesignerAsBackgroundServiceStartupArgument args)
		{
			// Only a null argument set is rejected here; each missing value falls back to its
			// default and is left for the caller to judge.
			ArgumentNullException.ThrowIfNull(args, nameof(args));
			// Paths arrive quoted on the command line (they may contain spaces);
			// project location expects an unquoted path, so strip the quotes here.
			Guid systemClusterId = args.GetOptionalArgument<Guid>("-SystemId=", Guid.Empty);
			Guid placeId = args.GetOptionalArgument<Guid>("-PlaceId=", Guid.Empty);
			// Trim removes only leading and trailing double quotes, so a path passed in quotes
			// because it contains spaces becomes the bare path, while any quotes inside it are
			// kept.
			string argLocalPlacePackagePath = args.GetOptionalArgument<string>("-localPackagePath=", string.Empty).Trim('"');
			string argExistingPlaceXid = args.GetOptionalArgument<string>("-PlaceXid=", string.Empty);
			return new RoomMigrationArguments(systemClusterId, placeId, argLocalPlacePackagePath, argExistingPlaceXid);
		}

		#endregion - Argument parsing -

		#region - Processor URL configuration -

		/// <summary>
		/// Configures the cloud URLs on every activated processor of the opened room
		/// through the Quantum cloud configuration path. With
		/// <paramref name="clearServerModeUrls"/> true the server-mode URLs are
		/// cleared; false sets them (the server-mode opt-in).
		/// Returns false when the configuration failed.
		/// </summary>
		public bool ConfigureProcessorUrls(bool clearServerModeUrls, ApplicationModeType applicationMode)
		{
			try
			{
				ProcessorCloudConfigurationManager processorCloudConfigurationManager = new ProcessorCloudConfigurationManager();
				// The flag chooses between two manager methods, and the bool that the chosen
				// method returns is passed straight back to the caller.
				return clearServerModeUrls
					? processorCloudConfigurationManager.ClearCloudURLForActivatedProcs(applicationMode)
					: processorCloudConfigurationManager.UpdateCloudURLForActivatedProcs(applicationMode);
			}
			catch (Exception exception)
			{
				// Any exception becomes a false return, so callers treat a thrown failure the same
				// as a reported one; the log names the action taken from the flag.
				Log.LogError(exception, "{Operation} | [{SystemClusterId}] Unexpected failure while {Action} the server-mode URLs on this room's processors.",
					operationLogName, systemClusterId, clearServerModeUrls ? "clearing" : "configuring");
				return false;
			}
		}

		#endregion - Processor URL configuration -

		#region - Save and CSS send -

		/// <summary>
		/// Saves the opened on-prem room and, when the system came from a local
		/// package, writes the migrated room back into that package, then sends the
		/// updated room files to CSS tagged with
		/// the supplied <paramref name="migrationOperation"/> so CSS can identify the
		/// flow. A CSS failure is logged but does not cancel the processor operation.
		/// Call only after arguments, open and processor configuration have succeeded.
		/// </summary>
		/// <param name="migrationOperation">
		/// Version-history operation to tag the stored version with.
		/// </param>
		/// <param name="openedSystemFilePath">Path of the opened system file inside the local package.</param>
		public void SaveMigratedRoom(VersionOperationTypes migrationOperation, string openedSystemFilePath)
		{
			try
			{
				// The project is saved first, so both the export into the package and the upload
				// below work from the saved room.
				Project.SaveProject(false, true);

				// Only a room that came from a local package is written back into it.
				string localFilePath = this.IsLocalPlacePackage
					? UpdateRoomInLocalPackage(openedSystemFilePath)
					: string.Empty;

				// localFilePath is non-empty only when a package was given and the export
				// succeeded, so a failed export sends the upload as a non-local update with an
				// empty path.
				bool isLocalUpdate = !string.IsNullOrWhiteSpace(localFilePath);
                // Records the operation and the local-update flag before the upload below is
                // started.
                PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService().SetSaveMetaData(migrationOperation, isLocalUpdate, null);

                // The async upload runs on a thread-pool task and .Result blocks until it
                // finishes, so this method returns only after the outcome is known. An exception
                // inside the task surfaces wrapped and lands in the catch below.
                TemplatedProjectSaveBackendService saveService = new TemplatedProjectSaveBackendService();
				(bool success, string errorMessage) = Task.Run(async () =>
					await saveService.SaveTemplateSystemAndSendUploadRequest(
						new SyncStatusObserverForBackgroundService(),
						new SystemEscalationDataProviderForBackgroundService(),
						System.Threading.CancellationToken.None,
						localFilePath)).Result;

				// The outcome is only logged and nothing is returned, so the caller cannot tell a
				// failed upload from a successful one.
				if (success)
				{
					Log.LogInformation("{Operation} | [{SystemClusterId}] {Milestone} sent to CSS.",
						operationLogName, systemClusterId, migrationOperation);
				}
				else
				{
					Log.LogError("{Operation} | [{SystemClusterId}] {Milestone} could not be saved to CSS. Error: {ErrorMessage}",
						operationLogName, systemClusterId, migrationOperation, errorMessage);
				}
			}
			catch (Exception ex)
			{
				// Catches failures from the project save, the metadata setup and the upload alike,
				// so this method never throws to its caller.
				Log.LogError(ex, "{Operation} | [{SystemClusterId}] Unexpected failure while saving the {Milestone} migration.",
					operationLogName, systemClusterId, migrationOperation);
			}
		}

		/// <summary>
		/// Writes the migrated room back into the local on-prem package. Called inside
		/// the same try in <see cref="SaveMigratedRoom"/> so a failure is logged
		/// without cancelling the CSS send.
		/// </summary>
		private string UpdateRoomInLocalPackage(string openedSystemFilePath)
		{
			// Without the room's path inside the package there is nothing to export; returning
			// empty makes SaveMigratedRoom upload without a local path.
			if (string.IsNullOrWhiteSpace(openedSystemFilePath))
			{
				Log.LogError("{Operation} | [{SystemClusterId}] The room's path inside {LocalPackagePath} is unknown, so the migrated room cannot be written back into the package.",
					operationLogName, systemClusterId, localPackagePath);
				return string.Empty;
			}

			try
			{
				// Rewrites the saved room into the local package.
				ProjectFileManager.ExportProject(openedSystemFilePath, localPackagePath);
				Log.LogInformation("{Operation} | [{SystemClusterId}] Migrated room written back into {LocalPackagePath} at {SystemFilePath}.",
					operationLogName, systemClusterId, localPackagePath, openedSystemFilePath);
				// Returning the room's path rather than the package path is what signals success
				// to SaveMigratedRoom, and it becomes the local path handed to the upload.
				return openedSystemFilePath;
			}
			catch (Exception ex)
			{
				Log.LogError(ex, "{Operation} | [{SystemClusterId}] Failed to write the migrated room back into {LocalPackagePath}.",
					operationLogName, systemClusterId, localPackagePath);
				// An export exception is caught here rather than in SaveMigratedRoom, so the
				// upload still runs, just without a local path.
				return string.Empty;
			}
		}

		#endregion - Save and CSS send -

		/// <summary>Named logger that attributes events to this helper's class for all operation pipelines.</summary>
		private static ILogger<OnPremRoomMigrationHelper> Log => BelridorLogging<OnPremRoomMigrationHelper>.Log;
	}
}
