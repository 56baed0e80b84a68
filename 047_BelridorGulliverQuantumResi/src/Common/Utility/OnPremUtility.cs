/*
 * Checks whether a project's stored on-prem place link can still be used and, after an upload,
 * matches the local place, room and processor-system names to what the on-prem server and the
 * cloud design data report. GetCurrentOnPremPlace and GetLinkedOnPremPlace run before an upload to
 * decide whether the stored place Xid can be reused. SyncDetailsOnUploadAsync runs after an upload
 * and calls product-specific steps, each of which returns early for other product types. The
 * MyRoomXC room-name path relies on a static area cache that LoadRoomAreaDtoAsync fills at project
 * load and Cleanup empties at unload, so those two calls must bracket each project session. A name
 * change is applied only after business-rule pre-validation passes, and it is set through the
 * application dispatcher after a dialog lets the user choose which name to keep.
 */
namespace Belridor.Gulliver.QuantumResi.Common.Utility
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.TelsaTra.Dto;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.TelsaTra;
    using Belridor.Gulliver.BelteVan.Utilities;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.PlaceFirst;
    using Belridor.Gulliver.TemplateProjectFramework;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.PCDesigner.OnPremSupport;
    using Belridor.PCDesigner.OnPremSupport.OnPremExports;
    using Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Helper for reading the linked place from TinHat (the local on-premise server)
    /// and for synchronising the project's place/system names accordingly.
    /// </summary>
    [BelridorLogging]
    internal static partial class OnPremUtility
    {
        /// <summary>
        /// The logger is looked up on every access rather than stored in a field, so every method
        /// here logs through whatever BelridorLogging&lt;LogT&gt;.Log returns at the time of the
        /// call.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Cached DTD area data for the room the project is associated with. Populated by
        /// <see cref="LoadRoomAreaDtoAsync"/> at project load (when online) and used by
        /// <see cref="ReconcileMyRoomRoomNameOnPushAsync"/> after an upload. The cached value
        /// keeps the comparison working when the user is offline or Connect Sync is unreachable.
        /// </summary>
        private static AreaDTO cachedAreaDto;

        /// <summary>
        /// The (placeId, areaId) pair the cached <see cref="cachedAreaDto"/> was fetched for. Lets us
        /// treat the cache as found even when the server returns null for an unrecognized area, so a
        /// stale cache from an earlier app session cannot stand in for a different project's room.
        /// </summary>
        private static (Guid PlaceId, string AreaId)? cachedAreaKey;

        /// <summary>
        /// Retrieves the PlaceDto for a given PlaceXid from on-prem server.
        /// Returns null if placeXid is null or the request fails; rethrows on Unauthorized.
        /// Called at project load and by <see cref="GetLinkedOnPremPlace"/> before push.
        /// </summary>
        /// <param name="placeXid">The Xid of the place to fetch.</param>
        /// <returns>The PlaceDto from on-prem server, or null if placeXid is null.</returns>
        /// <exception cref="ServiceRequestFailureException">Thrown when server returns Unauthorized (401).</exception>
        public static async Task<OnPremPlaceDto> GetCurrentOnPremPlace(string placeXid)
        {
            // A project that was never linked has no Xid, so there is nothing to ask the server
            // for and no request is made.
            if (placeXid == null)
            {
                return null;
            }

            try
            {
                // The place service is resolved from the on-prem container on each call rather
                // than held in a field, so this static class keeps no service state between calls.
                var placeApiService = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
                return await placeApiService.GetPlace(placeXid, CancellationToken.None);
            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Critical: Unauthorized during project load means API key is invalid.
                // Throw to block load; user needs to configure correct API key.
                Log.LogError(ex, "Unauthorized access fetching place {PlaceXid}. Check API key.", placeXid);
                // A bare throw keeps the original exception and its status code, so callers such
                // as GetLinkedOnPremPlace see the same Unauthorized failure and do not treat it as
                // a missing place.
                throw;
            }
            catch (Exception ex)
            {
                // Other errors (network, timeout, etc.): return null so publish can fall back to creating a new place.
                Log.LogError(ex, "Failed to get current place: {Message}", ex.Message);
                // Any other failure looks to the caller exactly like an unknown or unlinked place,
                // because both cases return null.
                return null;
            }
        }

        /// <summary>
        /// Retrieves the current place if it is linked AND still present on the local server.
        /// <para>
        /// In general the project's system must also appear in the place's system list on the server;
        /// otherwise the link is treated as stale and null is returned.
        /// </para>
        /// <para>
        /// <b>myRoomXC exception:</b> for myRoom the stored place is reused on the strength of the
        /// PlaceXID alone, without checking for the room's system on the server.
        /// </para>
        /// </summary>
        /// <param name="placeXid">The Xid of the place to fetch (may be null).</param>
        /// <returns>The PlaceDto when it is linked and usable; otherwise null.</returns>
        public static async Task<OnPremPlaceDto> GetLinkedOnPremPlace(string placeXid)
        {
            // An Unauthorized failure from this call is not caught here and propagates to this
            // method's caller. Other failures arrive as null and end the check below.
            var currentPlace = await GetCurrentOnPremPlace(placeXid);
            if (currentPlace == null)
            {
                return null;
            }

            // For MyRoomXC the system-membership check is skipped, so a place the server still
            // returns is always reused, even if none of the project's systems belong to it.
            if (GulliverConfiguration.Instance.ProductType == ProductType.MyRoomXC)
            {
                // myRoom: reuse the stored place solely on the strength of the PlaceXID.
                Log.LogInformation(
                    "myRoomXC project - reusing place {PlaceXid} on the strength of the PlaceXID alone, without checking for the room's system on the server.",
                    currentPlace.Xid);
                return currentPlace;
            }

            // Uses the Xid the server reports rather than the placeXid argument, so the system
            // lookup is keyed by the server's own identifier for the place.
            return await IsCurrentSystemPresentInPlaceAsync(currentPlace.Xid) ? currentPlace : null;
        }

        /// <summary>
        /// Determines whether at least one of the project's processor systems is still part of the
        /// specified place on the local server (matching either the bare system xid or the combined
        /// key that <see cref="OnPremExportService.GetCombinedSystemClusterId"/> produces).
        /// </summary>
        /// <param name="placeXid">The place to check.</param>
        /// <returns>True when a matching system cluster is found in the place; otherwise false.</returns>
        public static async Task<bool> IsCurrentSystemPresentInPlaceAsync(string placeXid)
        {
            try
            {
                var placeApiService = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
                var systems = await placeApiService.GetSystemsForPlace(placeXid, CancellationToken.None);
                // An empty or null system list counts as a match. A place with no systems on the
                // server therefore keeps its link, and only a non-empty list that lacks every
                // project system marks the link as stale.
                if (systems == null || systems.Count == 0)
                {
                    // Nothing is linked to this place on the server at all. Treat as present to preserve existing behavior.
                    return true;
                }

                // It is enough for one processor system to match. For example, with local systems
                // A and B and server systems [B], the loop returns true when it reaches B.
                foreach (var processorSystem in Project.Instance.AllProcessorSystems)
                {
                    // Each processor system is tested under two keys, its bare Xid and the
                    // combined key built from it and this place Xid, because the server may list
                    // the cluster under either form.
                    var combinedXid = OnPremExportService.GetCombinedSystemClusterId(
                        processorSystem.Xid,
                        placeXid);
                    if (systems.Any(sc => sc.Xid == processorSystem.Xid || sc.Xid == combinedXid))
                    {
                        return true;
                    }
                }

                Log.LogInformation(
                    "None of the project's systems are present in place {PlaceXid} on the server. The stored place link is stale.",
                    placeXid);
                // The stored link is reported as stale only after every local processor system has
                // been tried against the whole server list.
                return false;
            }
            catch (Exception ex)
            {
                // Every exception is caught, including Unauthorized, so this method never throws.
                // A failed check returns true and keeps the linked place.
                Log.LogError(ex, "Failed to verify whether the project's system is still part of place {PlaceXid}.", placeXid);

                // If the check itself fails (network error, server hiccup), keep the previous behavior
                // of trusting the linked place rather than opportunistically creating new places.
                return true;
            }
        }

        /// <summary>
        /// For Quantum, HWQS and RadioRa3 projects, syncs the project's place name and the processor
        /// system names with what the server reports for the uploaded place.
        /// </summary>
        /// <param name="placeXid">The place Xid the design was uploaded to (may be null/empty).</param>
        /// <param name="placeName">The place name most recently sent to the server.</param>
        private static async Task SyncAthenaDetailsFromServerAsync(string placeXid, string placeName)
        {
            // Both conditions are required: other product types and an empty placeXid skip the
            // whole sync, so no prompt appears after a failed upload.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrHWQSOrRadioRa3()
                && !string.IsNullOrEmpty(placeXid))
            {
                // The place-name prompt runs first and is synchronous. The system-name request
                // below starts only after the user has answered it.
                UpdatePlaceName(placeName);
                // Runs after the place-name step whether the user accepted or declined the new
                // name, because the two updates are independent.
                await UpdateSystemClusterNameAsync(placeXid);
            }
        }

        /// <summary>
        /// Syncs place/system-cluster names from the server AFTER a successful upload. Runs
        /// <see cref="SyncAthenaDetailsFromServerAsync"/> and the myRoom reconciliations; each of them
        /// only acts for its own product types.
        /// </summary>
        /// <param name="placeXid">The place Xid the design was uploaded to (may be null/empty).</param>
        /// <param name="placeName">The place name most recently sent to the server.</param>
        public static async Task SyncDetailsOnUploadAsync(string placeXid, string placeName)
        {
            // The three steps run one after another and are all always awaited. Each one returns
            // early for product types it does not handle, so in practice only the steps for the
            // current product type act.
            await SyncAthenaDetailsFromServerAsync(placeXid, placeName);
            await ReconcileMyRoomPlaceNameOnPushAsync(placeXid, placeName);
            await ReconcileMyRoomRoomNameOnPushAsync(placeXid);
        }

        /// <summary>
        /// myRoom equivalent of <see cref="SyncAthenaDetailsFromServerAsync"/>: after a successful upload to
        /// TinHat, reconcile the project's place name with the Connect Sync (DTDT) place name. If they
        /// differ, the user is prompted which name to keep. No-op when the product is not myRoom or
        /// there is no place Xid.
        /// </summary>
        /// <param name="placeXid">The place Xid returned by the upload, or null if the upload failed.</param>
        /// <param name="tinHatPlaceName">The place name most recently sent to the server.</param>
        internal static async Task ReconcileMyRoomPlaceNameOnPushAsync(string placeXid, string tinHatPlaceName)
        {
            // An empty placeXid means the upload did not produce a place, so there is nothing to
            // compare and no dialog is shown.
            if (GulliverConfiguration.Instance.ProductType != ProductType.MyRoomXC || string.IsNullOrEmpty(placeXid))
            {
                return;
            }

            // The placeXid is used only as a gate. The cloud name is looked up by the project's
            // own place Id inside the called method.
            await SyncMyRoomPlaceNameToConnectSyncAsync(tinHatPlaceName);
        }
        
        /// <summary>
        /// Reads the place name of a DTDT/Connect Sync place by its place Id. A project opened from a place
        /// package reads it from the package; an online project queries the cloud.
        /// </summary>
        private static async Task<string> GetDtdtPlaceNameAsync(Guid dtdtPlaceId, CancellationToken cancellationToken)
        {
            // A project opened from a local place package reads the name from the package file and
            // makes no network call, even when a connection is available.
            var localPackagePath = PlaceImportUIService.LocalPlacePackagePath;
            if (!string.IsNullOrEmpty(localPackagePath) && ProjectDatabaseFileExtension.IsPlacePackage(localPackagePath))
            {
                // The payload is cast with as, so a package whose payload is not a PlaceDto yields
                // null. The caller treats null as "nothing to compare".
                return (PlaceImportUIService.GetPlaceDataFromLocalPlaceFile(localPackagePath)?.Payload as PlaceDto)?.Name;
            }

            // The current connectivity flag is passed along, which leaves the choice between
            // online and offline behaviour to PlaceApiHelper.
            var dtdtPlace = await PlaceApiHelper.GetPlaceDetailsFromCloud(
                dtdtPlaceId,
                cancellationToken,
                RemoteServiceUtilities.IsconnectedToInternet);
            // A null result at any level (no place, no Dto) becomes a null name, which the caller
            // treats the same as an empty one.
            return dtdtPlace?.Dto?.Name;
        }

        /// <summary>
        /// If the project's place name sent to TinHat and the Connect Sync place name (read by place Id)
        /// differ, prompt this user and either keep the TinHat name or the Connect Sync name. When the
        /// TinHat name is kept, the project's place name is set to it so that the next save queues the
        /// Connect Sync update.
        /// </summary>
        private static async Task SyncMyRoomPlaceNameToConnectSyncAsync(string tinHatPlaceName)
        {
            var placeId = Project.Instance.PlaceIntegrationDetails.PlaceId;
            // Nothing is compared without a usable cloud place Id and a non-empty name that was
            // sent to the server.
            if (!placeId.HasValue || placeId == Guid.Empty || string.IsNullOrEmpty(tinHatPlaceName))
            {
                return;
            }

            try
            {
                // CancellationToken.None is passed, so this lookup cannot be cancelled and runs
                // until it completes or fails.
                var dtdtPlaceName = await GetDtdtPlaceNameAsync(placeId.Value, CancellationToken.None);
                // The names are compared after trimming and ignoring case. For example, " Main
                // Office" and "main office " count as equal and no prompt appears, while "Main
                // Office" and "Main Office 2" trigger the dialog.
                if (string.IsNullOrEmpty(dtdtPlaceName)
                    || string.Equals(dtdtPlaceName.Trim(), tinHatPlaceName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                var messageDialogService = ServiceLocator.Instance.GetMessageDialogService();
                var reader = BelridorI18NReader.GetReader().GetInstance();
                // The dialog blocks until the user answers. Its result decides which name is kept,
                // and the local name changes only on a Close result.
                var useDtdtName = messageDialogService.ShowDualStateMessageBox(
                    reader.GetString(I18NStringKey.messageMyRoomPlaceNameMismatch),
                    reader.GetString(I18NStringKey.titleSyncPlaceNameConfirmation),
                    reader.GetString(I18NStringKey.buttonIUpdateInTinHat),
                    reader.GetString(I18NStringKey.buttonKeepConnectSyncName),
                    CustomDialogIcons.Question);

                // A Close result keeps the server name. No request goes to the cloud here: only
                // the model view is updated, and the project's save path sends the change.
                if (useDtdtName == DualStateDialogResult.Close)
                {
                    Log.LogInformation(
                        "myRoomXC | Keeping TinHat place name; queuing Connect Sync update via next save ({OldName} -> {NewName})",
                        dtdtPlaceName,
                        tinHatPlaceName);
                    // The place name is set through the application dispatcher because this code
                    // may be running on a thread-pool thread after the awaits above.
                    UtilityFunctions.RunOnApplicationDispatcher(() => ProjectModelView.Instance.PlaceName = tinHatPlaceName);
                    return;
                }

                // In the other branch nothing changes locally. The project still holds the cloud
                // name, so the next upload sends that name to the on-prem server.
                Log.LogInformation(
                    "myRoomXC | Keeping Connect Sync place name ({DtdtName}); TinHat will be updated on the next upload.",
                    dtdtPlaceName);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error syncing myRoom place name from TinHat server to Connect Sync.");
            }
        }

        /// <summary>
        /// After a myRoom upload to TinHat, reconcile the room name with the name of the matching system
        /// cluster TinHat returns for the place. If it differs from the comparison room name, prompt this
        /// user: either take the TinHat name locally or keep the other name and update TinHat on the
        /// next upload.
        /// </summary>
        /// <param name="placeXid">The place Xid returned by the upload, or null if the upload failed.</param>
        internal static async Task ReconcileMyRoomRoomNameOnPushAsync(string placeXid)
        {
            if (GulliverConfiguration.Instance.ProductType != ProductType.MyRoomXC || string.IsNullOrEmpty(placeXid))
            {
                return;
            }

            try
            {
                // Every system cluster the server links to the returned place is fetched again
                // after the upload, so the names compared are the ones the server now holds.
                var systems = await OnPremSupportContainer.GetService<IOnPremPlaceApiService>()
                    .GetSystemsForPlace(placeXid, CancellationToken.None);
                if (systems == null || systems.Count == 0)
                {
                    return;
                }

                // The search stops at the first processor system that matches, so a single cluster
                // name is compared even when several local systems are present on the server.
                OnPremSystemClusterDto matchedCluster = null;
                foreach (var processorSystem in Project.Instance.AllProcessorSystems)
                {
                    // Matching uses the same two keys as IsCurrentSystemPresentInPlaceAsync,
                    // either the bare system Xid or the combined cluster key for this place.
                    matchedCluster = systems.FirstOrDefault(sc =>
                        sc.Xid == processorSystem.Xid ||
                        sc.Xid == OnPremExportService.GetCombinedSystemClusterId(processorSystem.Xid, placeXid));
                    if (matchedCluster != null)
                    {
                        break;
                    }
                }

                // If none of the project's systems is on the server, there is no server room name
                // to compare, so the method returns without prompting.
                if (matchedCluster == null)
                {
                    return;
                }

                // The name of the matched system cluster stands in for the room name on the
                // server.
                var tinHatRoomName = matchedCluster.Name;
                if (string.IsNullOrEmpty(tinHatRoomName))
                {
                    return;
                }

                // The comparison name may be the design-time area name or, as a fallback, the
                // local project name. See GetComparisonRoomNameAsync for the order in which these
                // are tried.
                var comparisonRoomName = await GetComparisonRoomNameAsync(CancellationToken.None);
                // The same trimmed, case-insensitive comparison as the place name is used. An
                // empty comparison name means the step is skipped.
                if (string.IsNullOrEmpty(comparisonRoomName) ||
                    string.Equals(comparisonRoomName.Trim(), tinHatRoomName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                var messageDialogService = ServiceLocator.Instance.GetMessageDialogService();
                var reader = BelridorI18NReader.GetReader().GetInstance();
                // The place-name dialog's title and button texts are reused here. Only the message
                // text is specific to rooms.
                var useTinHatName = messageDialogService.ShowDualStateMessageBox(
                    reader.GetString(I18NStringKey.messageMyRoomRoomNameMismatch),
                    reader.GetString(I18NStringKey.titleSyncPlaceNameConfirmation),
                    reader.GetString(I18NStringKey.buttonIUpdateInTinHat),
                    reader.GetString(I18NStringKey.buttonKeepConnectSyncName),
                    CustomDialogIcons.Question);

                // A Close result makes the server's cluster name the local project name.
                // Pre-validation inside UpdateLocalRoomName can still reject it.
                if (useTinHatName == DualStateDialogResult.Close)
                {
                    Log.LogInformation(
                        "myRoomXC | Keeping TinHat room name; updating local room name ({OldName} -> {NewName})",
                        comparisonRoomName,
                        tinHatRoomName);
                    // Passes the dialog service in so that a validation failure is shown with the
                    // same service that showed the prompt.
                    UpdateLocalRoomName(tinHatRoomName, messageDialogService);
                    return;
                }

                // User kept the comparison name. Re-sync the local project to match it if the local
                // project name has drifted from it; when the comparison name fell back to the local
                // project name this is a no-op.
                if (!string.Equals(
                        Project.Instance.Name.Trim(),
                        comparisonRoomName.Trim(),
                        StringComparison.OrdinalIgnoreCase))
                {
                    // In this branch the project name differs from the comparison name, which can
                    // only happen when the comparison name came from the area data. For example,
                    // with area "Lobby" and project "Lobby 1", the project is renamed to "Lobby".
                    Log.LogInformation(
                        "myRoomXC | Keeping {OtherRoomName}; updating local room name to match ({OldName} -> {NewName})",
                        comparisonRoomName,
                        Project.Instance.Name,
                        comparisonRoomName);
                    UpdateLocalRoomName(comparisonRoomName, messageDialogService);
                }
                else
                {
                    // The project name already equals the comparison name, so nothing changes
                    // locally and the differing server name stays until the next upload.
                    Log.LogInformation(
                        "myRoomXC | Keeping {OtherRoomName}; TinHat will be updated on the next upload.",
                        comparisonRoomName);
                }
            }
            catch (Exception ex)
            {
                // Every failure in the lookup, the dialog or the rename is logged and not
                // rethrown, so an upload never fails because of this step.
                Log.LogError(ex, "Error reconciling myRoom room name between the local project and the TinHat server.");
            }
        }

        /// <summary>
        /// Sets the project's own name (the local room name) after validating it against the business
        /// rules; a validation failure is logged and shown to the user.
        /// </summary>
        private static void UpdateLocalRoomName(string newName, IMessageDialogService dialogService)
        {
            try
            {
                // The name is checked against the rules for Project and then for DomainObjectBase.
                // The first rule that fails throws and the name is not assigned.
                BusinessRuleManager.Instance.PreValidate(
                    typeof(Project),
                    Project.Instance,
                    "Name",
                    newName);
                BusinessRuleManager.Instance.PreValidate(
                    typeof(DomainObjectBase),
                    Project.Instance,
                    "Name",
                    newName);
                // The assignment runs through the dispatcher, and only after both validations have
                // passed.
                UtilityFunctions.RunOnApplicationDispatcher(() => Project.Instance.Name = newName);
            }
            catch (PreValidationException exception)
            {
                Log.LogError(exception, "Error updating room name.");
                // Shows the exception's own message, unlike UpdatePlaceName, which shows a fixed
                // localized message.
                dialogService.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Resolves the room name used for the post-upload reconciliation with TinHat. Prefers the
        /// name of the design-time area — read from the project's place package when one is
        /// attached, otherwise from Connect Sync. Falls back to the local project name when the area
        /// can't be resolved (no place association, missing area id, area not found).
        /// </summary>
        private static async Task<string> GetComparisonRoomNameAsync(CancellationToken cancellationToken)
        {
            // The area id comes from the templated system. A project without a templated system or
            // without an area id ends up comparing against its own name.
            var templatedSystem = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem;
            var areaId = templatedSystem?.PlaceAreaId;

            var localPackagePath = PlaceImportUIService.LocalPlacePackagePath;
            // When a place package is attached, only the package is consulted. The cloud is never
            // queried on this path.
            if (!string.IsNullOrEmpty(localPackagePath)
                && ProjectDatabaseFileExtension.IsPlacePackage(localPackagePath))
            {
                if (!areaId.HasValue)
                {
                    return Project.Instance.Name;
                }

                var packagedAreas = PlaceImportUIService.GetAreasDataFromLocalPlaceFile(localPackagePath);
                // Areas are matched by comparing the area Guid, converted with ToString, to each
                // packaged area's Id string. This relies on both being written in the same textual
                // form.
                var packagedArea = packagedAreas?.FirstOrDefault(area => area.Id == areaId.Value.ToString());
                // An area that is missing from the package, or one with an empty name, falls back
                // to the project name.
                return !string.IsNullOrEmpty(packagedArea?.Name)
                    ? packagedArea.Name
                    : Project.Instance.Name;
            }

            var dtdtPlaceId = Project.Instance.PlaceIntegrationDetails.PlaceId;
            // Without both a cloud place Id and an area id there is no key for the area lookup.
            if (!dtdtPlaceId.HasValue || !areaId.HasValue)
            {
                return Project.Instance.Name;
            }

            var dtdtArea = await GetDtdtAreaAsync(dtdtPlaceId.Value, areaId.Value.ToString(), cancellationToken);
            // A null area, which includes a failed fetch with no cache for this key, falls back to
            // the project name.
            return dtdtArea?.Name ?? Project.Instance.Name;
        }

        /// <summary>
        /// myRoom only: fetch the DTD area for the project's associated room and cache it for
        /// <see cref="ReconcileMyRoomRoomNameOnPushAsync"/>. Called from project load. Silently skips
        /// when the project isn't a myRoom or there's no place/area association.
        /// </summary>
        public static async Task LoadRoomAreaDtoAsync(CancellationToken cancellationToken)
        {
            // Only MyRoomXC projects use the area cache, so other product types leave it
            // untouched.
            if (GulliverConfiguration.Instance.ProductType != ProductType.MyRoomXC)
            {
                return;
            }

            var dtdtPlaceId = Project.Instance.PlaceIntegrationDetails.PlaceId;
            var areaId = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem?.PlaceAreaId;
            // Uses the same place-Id and area-id gate as GetComparisonRoomNameAsync, so the cache
            // is filled under the same key that the post-upload comparison asks for later.
            if (!dtdtPlaceId.HasValue || !areaId.HasValue)
            {
                return;
            }

            // The returned area is discarded. This call only fills the cache so that a later
            // offline upload can still compare room names.
            await GetDtdtAreaAsync(dtdtPlaceId.Value, areaId.Value.ToString(), cancellationToken);
        }

        /// <summary>
        /// Invoked at project unload. Clears the per-session DTD area cache so the next project
        /// load (which pulls in a possibly-different room) doesn't see a stale name.
        /// </summary>
        public static void Cleanup()
        {
            // Both fields are cleared together. A key left without its area would make a null area
            // count as a valid cached value.
            cachedAreaDto = null;
            cachedAreaKey = null;
        }

        /// <summary>
        /// Reads a myRoom room's design-time area from Connect Sync, keyed by (placeId, areaId).
        /// The result is cached; it is re-fetched when online or when no cache exists for the key.
        /// Returns null when the fetch fails and there is no cache for the key.
        /// </summary>
        private static async Task<AreaDTO> GetDtdtAreaAsync(
            Guid dtdtPlaceId,
            string areaId,
            CancellationToken cancellationToken)
        {
            var key = (dtdtPlaceId, areaId);
            // The cache only counts when both the place Id and the area id match. A cached area
            // from another project's room is never returned for this key.
            var hasCacheForThisArea = cachedAreaKey.HasValue
                && cachedAreaKey.Value.PlaceId == key.dtdtPlaceId
                && cachedAreaKey.Value.AreaId == key.areaId;

            // When online, the area is always fetched again. When offline, a cached value for this
            // key is returned without any network call, and only a missing cache leads to a fetch
            // attempt.
            if (RemoteServiceUtilities.IsconnectedToInternet || !hasCacheForThisArea)
            {
                try
                {
                    // A successful fetch replaces the cache even if it returns null. For example,
                    // a server that no longer knows the area leaves cachedAreaDto null under the
                    // current key.
                    cachedAreaDto = await TelsaTraContainer
                        .GetAreaService()
                        .GetDesignTimeArea(dtdtPlaceId, areaId, cancellationToken);
                    // The key is set only after the call returns, so a failed fetch leaves the
                    // earlier key and area unchanged.
                    cachedAreaKey = key;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error fetching area details from Connect Sync for room name comparison.");
                    // With a cache for this key, a failed online refresh falls through and returns
                    // the previously cached area instead of null.
                    if (!hasCacheForThisArea)
                    {
                        return null;
                    }
                }
            }

            return cachedAreaDto;
        }

        /// <summary>
        /// Offers to rename the project to the place name the server now holds. Invalid names are
        /// rejected before the user is asked.
        /// </summary>
        private static void UpdatePlaceName(string placeName)
        {
            // The comparison here is exact and case-sensitive, with no trimming, unlike the
            // trimmed, case-insensitive checks in the MyRoomXC paths. So "Office" and "office"
            // still lead to a prompt.
            if (!string.IsNullOrEmpty(placeName) && Project.Instance.Name != placeName)
            {
                var messageDialogService = ServiceLocator.Instance.GetMessageDialogService();
                var reader = BelridorI18NReader.GetReader().GetInstance();
                try
                {
                    // Validation runs before the dialog, so the user is never asked to accept a
                    // name the business rules would reject.
                    BusinessRuleManager.Instance.PreValidate(typeof(Project), Project.Instance, "Name", placeName);
                    BusinessRuleManager.Instance.PreValidate(typeof(DomainObjectBase), Project.Instance, "Name", placeName);

                    // The message is formatted with the current project name and the server name,
                    // so the user sees both values.
                    if (messageDialogService.ShowDualStateMessageBox(
                        reader.GetString(I18NStringKey.messageSyncPlaceNameConfirmation, Project.Instance.Name, placeName),
                        reader.GetString(I18NStringKey.titleSyncPlaceNameConfirmation),
                        reader.GetString(I18NStringKey.buttonYesUpdatePlaceName),
                        reader.GetString(I18NStringKey.buttonNoKeepCurrentPlaceName),
                        CustomDialogIcons.Question) == DualStateDialogResult.Close)
                    {
                        // The rename happens only on a Close result. The other result leaves the
                        // project name unchanged, with no further action.
                        UtilityFunctions.RunOnApplicationDispatcher(() => Project.Instance.Name = placeName);
                    }
                }
                catch (PreValidationException exception)
                {
                    Log.LogError(exception, "Error updating place name from server.");
                    // A validation failure shows a fixed localized message rather than the
                    // exception text.
                    messageDialogService.ShowError(reader.GetString(I18NStringKey.messageUnableToSyncPlaceName));
                }
            }
        }

        /// <summary>
        /// Fetches the systems currently associated with the given server place and updates each matching local processor-system
        /// name to the server-provided system-cluster name, so project names stay in sync with what TinHat has downloaded.
        /// </summary>
        /// <param name="placeXid">The server place Xid the project was uploaded to.</param>
        private static async Task UpdateSystemClusterNameAsync(string placeXid)
        {
            try
            {
                var placeApiService = OnPremSupportContainer.GetService<IOnPremPlaceApiService>();
                var systems = await placeApiService.GetSystemsForPlace(placeXid, CancellationToken.None);
                // An empty server list leaves every local system name unchanged.
                if (systems == null || systems.Count == 0)
                {
                    return;
                }

                // Match a local processor system using either the bare system xid or the combined key
                // generated by OnPremExportService.GetCombinedSystemClusterId; either form means the
                // server system in question is this project's system.
                OnPremSystemClusterDto matchedCluster = null;
                // Every processor system that matches is renamed. matchedCluster keeps the result
                // for the last processor system only, so if the last system has no match it is
                // null even when earlier systems were renamed.
                foreach (var processorSystem in Project.Instance.AllProcessorSystems)
                {
                    matchedCluster = systems.FirstOrDefault(sc =>
                        sc.Xid == processorSystem.Xid ||
                        sc.Xid == OnPremExportService.GetCombinedSystemClusterId(processorSystem.Xid, placeXid));
                    if (matchedCluster != null)
                    {
                        // Setting Name can throw PreValidationException, which the first catch
                        // below handles. Systems renamed before the failure keep their new names.
                        processorSystem.Name = matchedCluster.Name;
                    }
                }

                // When the place holds more than one system, keep the project's place-first system name
                // in sync with what the server reports.
                if (matchedCluster != null && systems.Count > 1)
                {
                    // Uses the cluster name of the last processor system, and only when the server
                    // lists more than one system for the place.
                    Project.Instance.PlaceFirstSystemName = matchedCluster.Name;
                }
            }
            catch (PreValidationException exception)
            {
                Log.LogError(exception, "Error updating processor system name from server.");
                // Validation failures are shown to the user. All other errors are only logged.
                ServiceLocator.Instance.GetMessageDialogService().ShowError(exception.Message);
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "An error occurred while syncing System Cluster for Processor System.");
            }
        }
    }
}
