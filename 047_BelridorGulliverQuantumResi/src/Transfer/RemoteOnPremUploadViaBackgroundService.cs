/*
 * Migrates one system cluster's design to server mode and pushes its installation package, running
 * as a background subprocess. The constructor parses the arguments into the cluster id, place id,
 * place XID and package path, then builds a migration helper from them. Execute hands control to
 * Upload, which runs these steps in order: validate the arguments, open the templated system, flag
 * the project as on-prem, record the place XID, check that the processor URLs can be configured,
 * then create and upload the package. Package progress is reported over the pipe as a step index
 * out of three. Every path ends in FinalizeAndCleanup with the outcome and error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.PCDesigner.OnPremSupport;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// Performs a bulk server-mode upload of an on-premise room. The app opens the room, migrates it to
    /// server mode and creates/uploads the package files.
    /// </summary>
    [BelridorLogging]
    public class RemoteOnPremUploadViaBackgroundService : DesignerAsBackgroundServiceForTemplatedSystem
    {
        private static ILogger<RemoteOnPremUploadViaBackgroundService> Log => BelridorLogging<RemoteOnPremUploadViaBackgroundService>.Log;

        /// <summary>
        /// Operation name used for server-side operation logging.
        /// </summary>
        private const string BulkUploadOperationName = "Bulk Upload";

        /// <summary>
        /// Helper required for room upload operations.
        /// </summary>
        private OnPremRoomMigrationHelper migrationHelper;

        /// <summary>
        /// Ordered steps used for aggregated progress % when reporting progress back to the parent process.
        /// </summary>
        private static readonly OnPremPackageCreationStep[] OrderedSteps =
        {
            OnPremPackageCreationStep.RoomOpen,
            OnPremPackageCreationStep.LocalPackageFilesCreation,
            OnPremPackageCreationStep.PackageFilesUpload
        };

        /// <summary>
        /// Looked up through the I18N reader each time it is read, so the text follows the reader's
        /// current language.
        /// </summary>
        private static string ServerModeUrlsNotConfiguredError =>
            BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"bulkUpload.systemResult.urlsNotConfiguredError");

        // Parsed arguments
        private string placeXid = string.Empty;

        /// <summary>
        /// Parses the subprocess arguments once; Upload and CreateAndUploadPackageAsync later read
        /// the values parsed here.
        /// </summary>
        public RemoteOnPremUploadViaBackgroundService(string[] args, IUserManager userManager)
            : base(args, userManager)
        {
            // The check runs on the Args value left by the base constructor, and the exception
            // carries no message, only the parameter name.
            if (Args == null)
            {
                throw new ArgumentException(null, nameof(args));
            }

            // Set the operation name AFTER base so it overrides the value the base set.
            this.OperationName = BulkUploadOperationName;

            // The parsed values are copied into the fields that validation, logging, staging paths
            // and package creation read later.
            RoomMigrationArguments roomMigrationArguments = OnPremRoomMigrationHelper.ParseArguments(this.Args);
            systemClusterId = roomMigrationArguments.SystemClusterId;
            placeId = roomMigrationArguments.PlaceId;
            placeXid = roomMigrationArguments.PlaceXid;
            localPackagePath = roomMigrationArguments.LocalPackagePath;

            // Built only after OperationName is overridden and the ids are assigned, so the helper
            // receives the bulk-upload name and the parsed cluster and path.
            migrationHelper = new OnPremRoomMigrationHelper(OperationName, systemClusterId, localPackagePath);
        }

        /// <summary>
        /// Overrides the flow to init the OnPrem services.
        /// </summary>
        protected override void InitializeContainers()
        {
            base.InitializeContainers();
            // Initializes the on-prem support container after the base containers;
            // CreateAndUploadPackageAsync resolves its logger and uploader from this container.
            OnPremSupportContainer.Init(null);
        }

        /// <summary>
        /// Per-system-cluster staging directory, keyed on the system cluster id:
        /// <see cref="PackageStagingRoot"/>/<c>designer_data_&lt;systemClusterId&gt;</c>.
        /// </summary>
        private string PackageStagingPath =>
            Path.Combine(PackageStagingRoot, $"designer_data_{systemClusterId}");

        /// <summary>
        /// Opens the room for the given system cluster, creates and uploads the local package to the system cluster.
        /// </summary>
        private void Upload()
        {
            // Stays false unless the package step sets it, so every early return reports failure
            // through the finally block.
            bool success = false;
            string errorMessage = null;

            Log.LogInformation(
                "Bulk Upload | Begins | SystemClusterId: {SystemClusterId} PlaceId: {PlaceId} LocalPackagePath: {LocalPackagePath}",
                systemClusterId, placeId, localPackagePath);

            // This check sits outside the try block, so it must call FinalizeAndCleanup itself
            // before returning.
            string argumentError = ValidateParsedArguments();
            if (argumentError != null)
            {
                errorMessage = argumentError;
                Log.LogError("Bulk Upload | Argument validation failed: {Error}", errorMessage);
                FinalizeAndCleanup(false, errorMessage, CleanUp);
                return;
            }

            try
            {
                (bool isRoomOpened, SystemSessionError<ISystemSessionError> error) = OpenTemplatedSystem();
                // Returning here still runs the finally block, which finalizes with success false
                // and the error chosen below.
                if (!isRoomOpened)
                {
                    // Falls back to the helper's generic open-failure text when the session gives
                    // no error.
                    errorMessage = error?.ErrorType ?? OnPremRoomMigrationHelper.OpenRoomFailedError;
                    Log.LogError("Bulk Upload | Room open failed for {SystemClusterId}: {Error}",
                        systemClusterId, errorMessage);
                    return;
                }

                ModelViewCache.IsReady = true;
                MigrateRoomToServerMode();

                RecordPlaceXidOnRoom();

                // Before creating or uploading anything, confirm that the processor URLs can be configured.
                if (!migrationHelper.ConfigureProcessorUrls(false, currentApplicationMode))
                {
                    // Neither the package nor the room is saved in this case, because the method
                    // returns before creation and before SaveMigratedRoom.
                    errorMessage = ServerModeUrlsNotConfiguredError;
                    Log.LogError(
                        "Bulk Upload | [{SystemClusterId}] One or more processors could not be configured for server mode. " +
                        "Package creation and upload were not attempted; see this system cluster's log for processor details.",
                        systemClusterId);
                    return;
                }

                //Package creation and package upload happen for the system cluster.
                (success, errorMessage, bool packageUploaded) = Task.Run(CreateAndUploadPackageAsync).GetAwaiter().GetResult();

                // The room is also saved when only the processor reboot failed, because the
                // package already reached the cluster. For example, a result of (false, "reboot
                // failed", true) saves the room and logs a warning, but finalization still reports
                // failure with that message.
                if (success || packageUploaded)
                {
                    migrationHelper.SaveMigratedRoom(VersionOperationTypes.MigrateToServerMode, openedSystemFilePath);

                    if (success)
                    {
                        Log.LogInformation("Bulk Upload | Completed successfully for {SystemClusterId}.", systemClusterId);
                    }
                    else
                    {
                        Log.LogWarning("Bulk Upload | Package uploaded for {SystemClusterId} but processor reboot failed: {Error}",
                            systemClusterId, errorMessage);
                    }
                }
                else
                {
                    Log.LogError("Bulk Upload | Package upload failed for {SystemClusterId}: {Error}",
                        systemClusterId, errorMessage);
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the error passed to FinalizeAndCleanup, and the run
                // is reported as failed.
                success = false;
                errorMessage = ex.Message;
                Log.LogError(ex, "Bulk Upload | Unhandled exception for {SystemClusterId}.", systemClusterId);
            }
            finally
            {
                FinalizeAndCleanup(success, errorMessage, CleanUp);
            }
        }

        /// <summary>
        /// Validates the parsed arguments before any file or network operation starts.
        /// </summary>
        private string ValidateParsedArguments()
        {
            // A place id or cluster id of Guid.Empty, or a place XID that is blank or whitespace,
            // fails validation. The local package path is only logged here and is never checked.
            if (systemClusterId == Guid.Empty || placeId == Guid.Empty || string.IsNullOrWhiteSpace(placeXid))
            {
                Log.LogError(
                    "Bulk server-mode Upload | Missing or invalid subprocess arguments. " +
                    "SystemClusterId='{SystemClusterId}', PlaceId='{PlaceId}', PlaceXid='{PlaceXid}', LocalPackagePath='{LocalPackagePath}'.",
                    systemClusterId, placeId, placeXid, localPackagePath);

                // Returns the helper's generic retry text for any missing argument; a null return
                // means every argument passed.
                return OnPremRoomMigrationHelper.RetryOrContactSupportError;
            }

            return null;
        }

        /// <summary>
        /// Records a <see cref="VersionOperationTypes.MigrateToServerMode" /> version history entry, sets the
        /// IsOnPremProject property to true and saves the project preferences. The room has to be opened
        /// before this is run.
        /// </summary>
        internal void MigrateRoomToServerMode()
        {
            // Makes the migration idempotent, so a rerun on a room already in server mode writes
            // neither history nor preferences.
            if (Project.Instance.IsOnPremProject)
            {
                // Nothing to do. No version history entry, as nothing changed.
                Log.LogInformation(
                    "Bulk Upload | [{SystemClusterId}] Room is already a server-mode project; nothing to migrate.",
                    systemClusterId);
                return;
            }

            // The version history row is written before the preferences are saved.
            VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.MigrateToServerMode);

            // The flag lives in project preferences, so it persists only once
            // SaveProjectPreferences runs on the next line.
            Project.Instance.IsOnPremProject = true;
            Singleton<PreferenceManager>.Instance.SaveProjectPreferences();

            Log.LogInformation(
                "Bulk Upload | [{SystemClusterId}] Room migrated to server mode; " +
                "IsOnPremProject saved to the room database.",
                systemClusterId);
        }

        /// <summary>
        /// Make sure the room's own <c>OnPremIntegrationDetails.PlaceXID</c> is the place given in the arguments.
        /// It is a no-op when the room already records the same place; otherwise the existing entry is
        /// cleared first and the new one written.
        /// </summary>
        internal void RecordPlaceXidOnRoom()
        {
            // If no details are stored, Fetch returning null makes this null, which never equals a
            // validated non-blank XID, so the write path runs.
            string existingPlaceXid = OnPremIntegrationDetails.Fetch()?.PlaceXID;
            // The comparison is ordinal and case-sensitive, so "abc" against a stored "ABC" clears
            // the entry and rewrites it.
            if (string.Equals(existingPlaceXid, this.placeXid, StringComparison.Ordinal))
            {
                Log.LogInformation("Bulk Upload | [{SystemClusterId}] Room already records PlaceXid {PlaceXid}; nothing to write.",
                    systemClusterId, this.placeXid);
                return;
            }

            // A failed delete leaves the old entry in place and skips the write; Upload carries on
            // regardless, because this method reports nothing back.
            if (!OnPremIntegrationDetails.Delete())
            {
                Log.LogError("Bulk Upload | [{SystemClusterId}] Could not clear PlaceXid {ExistingPlaceXid} from the room, " +
                    "so PlaceXid {PlaceXid} was not recorded. The upload continues with the room still naming the old place.",
                    systemClusterId, existingPlaceXid, this.placeXid);
                return;
            }

            Log.LogInformation("Bulk Upload | [{SystemClusterId}] Recording PlaceXid {PlaceXid} on the room.",
                systemClusterId, this.placeXid);

            // A fresh details object carrying only the new PlaceXID is written after the old entry
            // was cleared.
            OnPremIntegrationDetails integrationDetails = new OnPremIntegrationDetails();
            integrationDetails.PlaceXID = this.placeXid;
            integrationDetails.Write();
        }

        /// <summary>
        /// Creates the package files and uploads them for the request's system cluster.
        /// Progress is reported to the parent process via the pipe.
        /// </summary>
        private async Task<(bool success, string errorMessage, bool packageUploaded)> CreateAndUploadPackageAsync()
        {
            // A failure here is only logged, so a missing staging root surfaces later as a
            // package-creation failure.
            EnsurePackageStagingRootExists();

            Log.LogInformation("Bulk Upload | Starting package creation for system cluster {SystemClusterId} at {StagingPath}.",
                systemClusterId, PackageStagingPath);

            OnPremPackageCreator packageCreator = new OnPremPackageCreator(
                OnPremSupportContainer.GetService<IOnPremSupportLogger>());

            IOnPremPackageUploader packageUploader = OnPremSupportContainer.GetService<IOnPremPackageUploader>();

            // Package files are staged under the per-cluster folder and handed to the uploader for
            // the given place XID; the callback fires for each reported step.
            OnPremPackageCreateResult result = await packageCreator.CreatePackage(
                PackageStagingPath,
                placeXid,
                packageUploader,
                (step, message, _) =>
                {
                    Log.LogInformation("Bulk Upload | [{SystemClusterId}] {Message}", systemClusterId, message);
                    // Gives a 1-based position within OrderedSteps. For example,
                    // LocalPackageFilesCreation is index 1, so it reports step 2 of 3. A step
                    // outside the array, such as ProcessorReboot, gives IndexOf -1 and reports 0.
                    int stepIndex = Array.IndexOf(OrderedSteps, step) + 1; // 0 if step isn't an ordered step
                    WriteProgressToPipe(OrderedSteps.Length, stepIndex, message, true);
                });

            if (result.IsSuccess)
            {
                Log.LogInformation("Bulk Upload | Package created and uploaded successfully for {SystemClusterId}.",
                    systemClusterId);
                return (true, null, true);
            }

            Log.LogError("Bulk Upload | Package creation failed at step {Step} for {SystemClusterId}: {ErrorMessage}",
                result.FailedStep, systemClusterId, result.ErrorMessage);

            // packageUploaded is true only when the failing step is ProcessorReboot; a null
            // FailedStep becomes the enum's default value before the comparison.
            return (false, result.ErrorMessage, result.FailedStep.GetValueOrDefault() == OnPremPackageCreationStep.ProcessorReboot);
        }

        /// <summary>
        /// Pre-creates the shared staging root.
        /// </summary>
        private void EnsurePackageStagingRootExists()
        {
            try
            {
                // CreateDirectory also builds any missing parent folders.
                if (!Directory.Exists(PackageStagingRoot))
                {
                    Directory.CreateDirectory(PackageStagingRoot);
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed and only logged as a warning, so package creation is
                // still attempted afterwards.
                Log.LogWarning(ex, "Bulk Upload | Could not pre-create staging root {StagingRoot}",
                    PackageStagingRoot);
            }
        }

        protected override void Execute()
        {
            // The whole subprocess run is the single Upload call, which finalizes itself on every
            // path.
            Upload();
        }
    }
}
