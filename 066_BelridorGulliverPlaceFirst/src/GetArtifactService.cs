/*
 * Fetches a place-first artifact through the local sync service, then either opens it as a project
 * or copies it into the offline cache. Both public entry points run the same async download and
 * differ only in the callback passed in. Any failure before the callback shows an error, restores
 * the cursor and refreshes the place screen. Opening stores the request and response in static
 * fields and subscribes a one-shot ProjectLoaded handler. That handler caches the file once the
 * loaded project is confirmed to be that artifact. Caching requires a feature flag, a
 * latest-version request and internet connectivity.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.DomainObjects;
using System.Net.Http;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.UIFramework.WpfCore;
using Newtonsoft.Json;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLoggingAttribute]
    public static partial class GetArtifactService
    {
        /// <summary>
        /// Cache callback used both by BeginCacheArtifactSequence and after a project opens;
        /// MockStaticMethods replaces it for the whole process.
        /// </summary>
        private static Action<OpenArtifactRequestDto, ConnectSyncToGuiOpenArtifactResponseDto> SendCacheProject = CacheFileWhereApplicable;
        /// <summary>
        /// Kept from OpenProjectAction until OnProjectOpened runs; because these fields are static,
        /// a second open before ProjectLoaded fires overwrites the first pair.
        /// </summary>
        private static OpenArtifactRequestDto openArtifactRequestDtoCopy = null;
        private static ConnectSyncToGuiOpenArtifactResponseDto connectSyncToGuiOpenArtifactResponseDtoCopy = null;

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private const string UploadInProgressError = "UploadInProgress";
        /// <summary>
        /// Sync service reply timeout: 300000 ms is five minutes.
        /// </summary>
        private const int FiveMinInMilliseconds = 300000;

        public static void MockStaticMethods(Action<OpenArtifactRequestDto, ConnectSyncToGuiOpenArtifactResponseDto> mockCacheProject)
        {
            SendCacheProject = mockCacheProject;
        }

        public static bool BeginOpenArtifactSequence(OpenArtifactRequestDto mfeToGuiPayload, PlaceFirstMessageDto mfeToGuiMessage)
        {
            // The returned task is not awaited, so true means only that the sequence has started;
            // the user learns the outcome through error messages, the cursor and UI events.
            GetArtifactAndPerformAction(mfeToGuiPayload, mfeToGuiMessage, OpenProjectAction);
            return true;
        }

        public static bool BeginCacheArtifactSequence(OpenArtifactRequestDto mfeToGuiPayload, PlaceFirstMessageDto mfeToGuiMessage)
        {
            GetArtifactAndPerformAction(mfeToGuiPayload, mfeToGuiMessage, (request, response) =>
            {
                try
                {
                    SendCacheProject(request, response);
                }
                finally
                {
                    UtilityFunctions.SetDefaultCursor();
                }
            });
            return true;
        }

        private static async Task GetArtifactAndPerformAction(
            OpenArtifactRequestDto openArtifactRequestDto,
            PlaceFirstMessageDto mfeToGuiMessage,
            Action<OpenArtifactRequestDto, ConnectSyncToGuiOpenArtifactResponseDto> callback)
        {
            // The wait cursor is reset by this method only on failure; on success it is left as
            // set here.
            UtilityFunctions.SetWaitCursor();

            Log.LogInformation("Place-First | Proceeded to download artifact");

            bool canOpenArtifact = false;

            try
            {
                var communicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();

                // A missing service also counts as a failure, so the finally block still resets
                // the UI.
                if (communicationService is null)
                {
                    return;
                }

                const LogLevel backendLogLevel = LogLevel.Information;

                var syncServiceResponse = await communicationService.SendRequestAndGetResponse(mfeToGuiMessage, FiveMinInMilliseconds, backendLogLevel);

                if (!TryParseOpenArtifactSyncServiceResponse(syncServiceResponse, out ConnectSyncToGuiOpenArtifactResponseDto responsePayloadDto))
                {
                    return;
                }

                if (!OpenArtifactSyncServiceResponseIsValid(responsePayloadDto))
                {
                    return;
                }

                Log.LogInformation("Place-First | File path has been retrieved from Connect Sync Service: {LocalFilePath}", responsePayloadDto.LocalFilePath);

                // Set before the callback, so an exception thrown inside the callback is logged
                // but does not trigger the failure handling in finally.
                canOpenArtifact = true;
                callback.Invoke(openArtifactRequestDto, responsePayloadDto);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-First | An error occurred while communicating with Sync Service for opening the artifact: {ExceptionMessage}", ex.Message);
            }
            finally
            {
                //Artifact Loading Failed
                if (!canOpenArtifact)
                {
                    // Every early return and caught exception before the callback ends here,
                    // restoring the cursor and asking the place screen to refresh.
                    UtilityFunctions.SetDefaultCursor();
                    var refreshScreenMessage = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(refreshScreenMessage);
                }
            }
        }

        public static void OpenProjectAction(OpenArtifactRequestDto openArtifactRequestDto, ConnectSyncToGuiOpenArtifactResponseDto connectSyncToGuiOpenArtifactResponseDto)
        {
            // Saved so that OnProjectOpened can check the loaded project is this artifact before
            // caching it.
            openArtifactRequestDtoCopy = openArtifactRequestDto;
            connectSyncToGuiOpenArtifactResponseDtoCopy = connectSyncToGuiOpenArtifactResponseDto;
            //Subscribe to Project Loaded
            ServiceLocator.Instance.GetEventMessenger().UnsubscribeToUICommunicationEvent(typeof(GetArtifactService), UICommunicationType.ProjectLoaded);
            // Unsubscribing first keeps exactly one ProjectLoaded handler registered, even when
            // several opens happen in a row.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(typeof(GetArtifactService), OnProjectOpened, UICommunicationType.ProjectLoaded);

            //Open Project
            var openProject = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.OpenProject,
                                new OpenProjectEventArgs
                                {
                                    IsOlderVersionProjectInPlaces = !openArtifactRequestDto.IsLatest,
                                    IsLocalProject = openArtifactRequestDto.IsLocal,
                                    FilePath = connectSyncToGuiOpenArtifactResponseDto.LocalFilePath
                                });

            // IsOlderVersionProjectInPlaces is the inverse of IsLatest, and the path is the local
            // file the sync service produced.
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(openProject);
        }

        private static void OnProjectOpened(UICommunicationEventArgs obj)
        {
            // The handler removes itself before inspecting the event, so it runs once per open.
            ServiceLocator.Instance.GetEventMessenger().UnsubscribeToUICommunicationEvent(typeof(GetArtifactService), UICommunicationType.ProjectLoaded);
            var data = obj.Data as object[];

            // The data must be an object array of at least three items whose third is a bool. When
            // the data is malformed, that flag is true, or the product is MFE, the method returns
            // without caching and without clearing the stored copies.
            if (data == null)
            {
                return;
            }

            if (data.Length < 3)
            {
                return;
            }

            if ((bool)data[2])
            {
                return;
            }

            if (GulliverConfiguration.Instance.ProductType == ProductType.MFE)
            {
                return;
            }

            if (openArtifactRequestDtoCopy != null && connectSyncToGuiOpenArtifactResponseDtoCopy != null)
            {
                var project = Project.Fetch();
                if (project.PlaceIntegrationDetails?.PlaceId != null)
                {
                    // Caching happens only when the place ID, compared as a string, equals the
                    // requested PlaceID and the project GUID equals the artifact's GUI GUID. This
                    // keeps a different project that finished loading from being cached under this
                    // artifact.
                    if (project.PlaceIntegrationDetails?.PlaceId.ToString() == openArtifactRequestDtoCopy.PlaceID && project.Guid == connectSyncToGuiOpenArtifactResponseDtoCopy.ArtifactGuiGuid)
                    {
                        SendCacheProject(openArtifactRequestDtoCopy, connectSyncToGuiOpenArtifactResponseDtoCopy);
                    }
                }
            }

            // Cleared after a completed check so a later ProjectLoaded event cannot reuse this
            // request.
            openArtifactRequestDtoCopy = null;
            connectSyncToGuiOpenArtifactResponseDtoCopy = null;
        }

        private static bool TryParseOpenArtifactSyncServiceResponse(string syncServiceResponse, out ConnectSyncToGuiOpenArtifactResponseDto responsePayloadDto)
        {
            // Succeeds only when the reply parses as a message, its type names ArtifactOpenSync
            // and its payload is an open-artifact response. Otherwise the loading-failed error is
            // shown and an empty payload is handed back.
            if (PlaceFirstMessageDto.TryParse(syncServiceResponse, out PlaceFirstMessageDto placeFirstMessageDto) &&
                Enum.TryParse(placeFirstMessageDto.MessageType, out PlaceFirstMessageTypeEnum placeFirstMessageTypeEnum) &&
                placeFirstMessageTypeEnum == PlaceFirstMessageTypeEnum.ArtifactOpenSync &&
                placeFirstMessageDto.Payload is ConnectSyncToGuiOpenArtifactResponseDto payload)
            {
                responsePayloadDto = payload;
                return true;
            }

            Log.LogInformation("Place-First | File path could not been retrieved from Connect Sync Service.");
            PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LoadingProjectFailed));

            responsePayloadDto = new ConnectSyncToGuiOpenArtifactResponseDto();
            return false;
        }

        private static bool OpenArtifactSyncServiceResponseIsValid(ConnectSyncToGuiOpenArtifactResponseDto responsePayloadDto)
        {
            // A status code other than its default value, or an empty local path, each means
            // failure even if the other looks fine.
            if (responsePayloadDto.StatusCode != default || string.IsNullOrEmpty(responsePayloadDto.LocalFilePath))
            {
                string failedToOpenArtifactMessage;
                // An UploadInProgress error code gets its own message; every other failure is
                // mapped from ErrorType.
                if (responsePayloadDto.ErrorInformation != null && responsePayloadDto.ErrorInformation.Code.Equals(UploadInProgressError))
                {
                    Log.LogInformation("There is currently an upload in queue for this place, Cannot open the artifact.");
                    failedToOpenArtifactMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedToOpenArtifactDueToUpload);
                }
                else
                {
                    Log.LogError("File path could not been retrieved from Connect Sync Service. Error type: {ErrorType}", responsePayloadDto.ErrorType);
                    failedToOpenArtifactMessage = PlaceFirstUtilities.GetServiceErrorMessage(responsePayloadDto.ErrorType);
                }
                PlaceFirstUtilities.ShowError(failedToOpenArtifactMessage);
                return false;
            }

            return true;
        }

        private static void CacheFileWhereApplicable(OpenArtifactRequestDto openArtifactRequestDto,
            ConnectSyncToGuiOpenArtifactResponseDto connectSyncToGuiOpenArtifactResponseDto)
        {
            // Three gates, each returning silently: the offline-cache feature flag, a request for
            // the latest version, and an internet connection.
            if (!FeatureFlagType.OFFLINE_CACHE_HANDLING_OF_RT.IsFeatureFlagEnabled())
            {
                return;
            }

            if (!openArtifactRequestDto.IsLatest)
            {
                return;
            }

            if (!RemoteServiceUtilities.IsconnectedToInternet)
            {
                return;
            }

            var fileCachePath = PlaceFirstUtilities.GetPlaceFirstUploadDirectory(connectSyncToGuiOpenArtifactResponseDto.ArtifactGuiGuid);
            try
            {
                // The copy goes into the upload directory for the artifact's GUI GUID under the
                // fixed name "db", overwriting any earlier copy.
                UtilityFunctions.CreateDirectoryIfNotPreset(fileCachePath);
                var filePath = System.IO.Path.Combine(fileCachePath, "db");
                FileManager.Copy(connectSyncToGuiOpenArtifactResponseDto.LocalFilePath,
                    filePath,
                    true);
                // Unparsable place or artifact IDs are passed on as Guid.Empty instead of failing
                // the cache.
                var result = Guid.TryParse(openArtifactRequestDto.PlaceID, out var placeId);
                var artifactId = Guid.TryParse(openArtifactRequestDto.ArtifactID, out var artifactGuid);
                var cloudSaveBackendService = new BelridorConnectSaveBackendService();
                cloudSaveBackendService.CacheProject(filePath, connectSyncToGuiOpenArtifactResponseDto.ArtifactVersion, connectSyncToGuiOpenArtifactResponseDto.ArtifactGuiGuid, result ? placeId : Guid.Empty, artifactId ? artifactGuid : Guid.Empty, openArtifactRequestDto.ArtifactHref);

            }
            catch (Exception ex)
            {
                // Failures are logged with the serialized request and not rethrown, so an open
                // that has already succeeded is unaffected.
                var logMessage = JsonConvert.SerializeObject(openArtifactRequestDto);
                Log.LogError(ex, "Place first offline cache - File could not offline cache for {Data}", logMessage);
            }

        }
    }
}
