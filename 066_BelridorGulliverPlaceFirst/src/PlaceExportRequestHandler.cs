/*
 * Exports a cloud-linked place to a local file, driven by a request message from the sync service.
 * Export first checks internet and channel access through GetPlaceExportFeasibilityStatus, then
 * confirms with PlaceFirstUtilities that the place may be exported. Only then does it configure
 * and show the save dialog on the UI thread. A confirmed path is written into the request, which
 * is sent to the sync service and awaited. An error reply is turned into a localized message by
 * GetPlaceExportFailString, and every failure path, including exceptions, ends in an error dialog.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using System.Windows;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public static class PlaceExportRequestHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Error code that the sync service may return in ExportPlaceResponseDto.ErrorMessage; it
        /// is matched in GetPlaceExportFailString.
        /// </summary>
        private const string RequestInProgress = "RequestInProgress";

        /// <summary>
        /// Second error code matched in GetPlaceExportFailString; its message does not include the
        /// place name.
        /// </summary>
        private const string UploadInProgressError = "UploadInProgress";

        private const string PlaceFileExtension = ".pl";

        /// <summary>
        /// Resolved through the service locator on every access rather than being cached in a
        /// field.
        /// </summary>
        private static ISaveFileService SaveFileService
        {
            get
            {
                return Singleton<ServiceLocator>.Instance.GetSaveFileService();
            }
        }

        /// <summary>
        /// Handles one export request; failures are shown to the user instead of being thrown to
        /// the caller.
        /// </summary>
        public static async Task Export(PlaceFirstMessageDto placeFirstMessageDto)
        {
            try
            {
                PlaceExportFeasibilityStatus status = GetPlaceExportFeasibilityStatus();
                // Both conditions must hold. If the payload has the wrong type while the status is
                // Feasible, control falls to the final else and shows the invalid-request error.
                // If the payload has the wrong type while offline, the internet error is shown
                // instead.
                if (placeFirstMessageDto.Payload is ExportPlaceRequestDto exportPlaceRequestDto && status == PlaceExportFeasibilityStatus.Feasible)
                {
                    // Gives the outgoing message a fresh ID, replacing whatever ID the incoming
                    // message carried.
                    placeFirstMessageDto.ID = Guid.NewGuid().ToString();
                    Log.LogInformation("Place-first | Starting to export the place.");
                    // A malformed PlaceID makes the Guid constructor throw; the catch below then
                    // shows the generic error.
                    var (isMyRoomXcPlace, placeName) = await PlaceFirstUtilities.IsMyRoomXCPlace(new Guid(exportPlaceRequestDto.PlaceID));
                    if (isMyRoomXcPlace == true)
                    {
                        // Once the check succeeds, the place name it returned becomes both the
                        // request's PlaceName and the suggested file name.
                        exportPlaceRequestDto.PlaceName = placeName!;
                        SaveFileService.FileName = placeName!;
                        SaveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceFirstFilterForSaveDialogFiles), PlaceFileExtension);
                        SaveFileService.DefaultExt = PlaceFileExtension;
                        SaveFileService.OverwritePrompt = true;
                        bool isExportPathConfirmed = false;
                        await Dispatcher.CurrentDispatcher.RunOnUIThreadAsync(new Action(() =>
                        {
                            // The request is sent only when the user confirms the dialog.
                            // Cancelling leaves ExportPath unset and sends nothing.
                            if (SaveFileService.ShowDialog(true, PlaceFileExtension, true, GulliverConfiguration.Instance.ApplicationVersionIndependentFolderPathWRTMyDocuments).Value)
                            {
                                exportPlaceRequestDto.ExportPath = SaveFileService.FileName;
                                Log.LogInformation("Place-first | Export place path has been set to {FileName}", SaveFileService.FileName);
                                isExportPathConfirmed = true;
                            }
                        }));
                        if (isExportPathConfirmed)
                        {
                            IGuiToConnectSyncServiceCommunicationService guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();

                            // Awaits the sync service's answer without blocking the UI thread.
                            // The reply is parsed as an ExportPlaceResponseDto.
                            PlaceFirstMessageDto? exportPlaceResponse = await Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(placeFirstMessageDto, typeof(ExportPlaceResponseDto))!);
                            // Only an ExportPlaceResponse with Error status produces a
                            // message. A null reply, another message type or a success status
                            // finishes silently.
                            if (exportPlaceResponse?.MessageType == PlaceFirstMessageTypeEnum.ExportPlaceResponse.ToString() && exportPlaceResponse.Payload is ExportPlaceResponseDto exportPlaceResponseDto && exportPlaceResponseDto.RequestStatus == StatusCode.Error)
                            {
                                PlaceFirstUtilities.ShowError(GetPlaceExportFailString(exportPlaceResponseDto.ErrorMessage, exportPlaceRequestDto.PlaceName));
                            }
                        }
                    }
                    else
                    {
                        Log.LogInformation("Place-First | Place export cannot be done for non-myRoomXC places.");
                        PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NonMyRoomXCPlaceForExportError));
                    }
                }
                else if (status == PlaceExportFeasibilityStatus.InternetNotAvailable)
                {
                    Log.LogInformation("Place-First | Place export cannot be done due to internet connection issue.");
                    PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceExportFailedDueToNoInternetConnection));
                }
                else if (status == PlaceExportFeasibilityStatus.ChannelNotAvailable)
                {
                    Log.LogInformation("Place-First | Place export cannot be done due to myRoom Channel access not available.");
                    PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceExportFailedDueToMyRoomChannelError));
                }
                else
                {
                    Log.LogError("Place-First | Place export cannot be done due to invalid request");
                    PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceFirstPlitFixedIssueError));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occured while entertaining export place request: {ErrorMessage}", ex.Message);
                PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceFirstPlitFixedIssueError));
            }
        }

        /// <summary>
        /// Internet is checked before channel access, so an offline machine reports
        /// InternetNotAvailable even if it also lacks channel access.
        /// </summary>
        private static PlaceExportFeasibilityStatus GetPlaceExportFeasibilityStatus()
        {
            PlaceExportFeasibilityStatus placeExportFeasibilityStatus = PlaceExportFeasibilityStatus.Feasible;
            if (RemoteServiceUtilities.IsconnectedToInternet == false)
            {
                placeExportFeasibilityStatus = PlaceExportFeasibilityStatus.InternetNotAvailable;
            }
            else if (ChannelTypesExtensionMethods.HasMyRoomChannelAccess() == false)
            {
                placeExportFeasibilityStatus = PlaceExportFeasibilityStatus.ChannelNotAvailable;
            }
            return placeExportFeasibilityStatus;
        }

        /// <summary>
        /// Maps a sync-service error code to localized text. For example, "RequestInProgress"
        /// yields the in-progress message formatted with placeName, and any unknown code yields the
        /// generic error.
        /// </summary>
        private static string GetPlaceExportFailString(string errorMessage, string placeName)
        {
            switch (errorMessage)
            {
                case RequestInProgress:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceExportFailedDueToPlaceExportRequestInProgress, placeName);
                case UploadInProgressError:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceExportFailedDueToPlaceUploadRequestInProgress);
                default:
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PlaceFirstPlitFixedIssueError);
            }
        }
    }
}
