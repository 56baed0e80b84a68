/*
 * Opens a local place package by asking the sync service for its place, then points the embedded
 * web view at that place's local template page; it also reads area summaries and forwards
 * caller-built requests to the same service. Each call gets
 * IGuiToConnectSyncServiceCommunicationService from the container and blocks on
 * Task.Run(...).Result until the reply arrives. OpenLocalPlace relies on
 * GetPlaceDataFromLocalPlaceFile and records the package path only when the reply carries a
 * PlaceDto. Failures in OpenLocalPlace and GetDetailsFromPackage go through
 * ShowErrorMessageAndReloadMFE, which shows a localized connection error and asks the UI to
 * refresh the place screen.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections.Generic;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Provide methods called from the tool's wpf UI / .net core code
    /// </summary>
    [BelridorLogging]
    public static class PlaceImportUIService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// {0} takes the navigation base URL and {1} the place id, so base "B" and id G give
        /// "B#/place/G/template-ui/areas?isLocal=true".
        /// </summary>
        private static readonly string LocalTemplateUIUrl = "{0}#/place/{1}/template-ui/areas?isLocal=true";
        /// <summary>
        /// Null until the first successful OpenLocalPlace; a failed open leaves the previous value
        /// in place.
        /// </summary>
        public static string? LocalPlacePackagePath { get; set; }

        /// <summary>
        /// Called from tool's wpf UI framework.
        /// </summary>
        public static async Task<bool> OpenLocalPlace(string packagePath)
        {
            // Runs before the wait cursor and before any request, so it happens even when the open
            // then fails.
            PlaceFirstRequestService.ResetLocalMode();
            UtilityFunctions.SetWaitCursor();
            var status = false;
            try
            {
                // This helper logs and swallows its own exceptions and returns null, so a sync
                // failure usually reaches the else branch below rather than this catch.
                var connectSyncResponse = GetPlaceDataFromLocalPlaceFile(packagePath);
                // The pattern test rejects a null response, a null payload and a payload of any
                // other type alike.
                if (connectSyncResponse?.Payload is PlaceDto placeDto)
                {
                    var url = string.Format(LocalTemplateUIUrl, ApiConstants.PlaceFirstNavigationUrl, placeDto.Id);
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.SetSourceUrl, url);
                    ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(args);
                    // Stored only after the navigation event has been published.
                    PlaceImportUIService.LocalPlacePackagePath = packagePath;
                    status = true;
                }
                else
                {
                    Log.LogInformation("Place Import | Incorrect response is received from connect sync service: {ConnectSyncResponse}", connectSyncResponse);
                    ShowErrorMessageAndReloadMFE();
                }
            }
            catch (Exception exp)
            {
                Log.LogError(exp, "Place Import | An error occurred while communicating with Sync Service for OpenLocalRequest");
                ShowErrorMessageAndReloadMFE();
            }
            finally
            {
                // Runs on every path, including after the error dialog, so the wait cursor never
                // stays on.
                UtilityFunctions.SetDefaultCursor();
            }
            return status;
        }
        /// <summary>
        /// Returns the raw reply whose payload was requested as PlaceDto, or null if the request
        /// threw.
        /// </summary>
        public static PlaceFirstMessageDto? GetPlaceDataFromLocalPlaceFile(string packagePath)
        {
            IGuiToConnectSyncServiceCommunicationService guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            PlaceFirstMessageDto? psaImportDetailResponse = null;
            try
            {
                var openLocalRequest = new PlaceFirstMessageDto()
                {
                    MessageType = PlaceFirstMessageTypeEnum.OpenLocalRequest.ToString(),
                    Payload = new OpenLocalRequestDto()
                    {
                        PackagePath = packagePath
                    }
                };
                // Task.Run plus .Result blocks the caller until the reply arrives; an exception
                // surfaces here wrapped and is logged below.
                psaImportDetailResponse = Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(openLocalRequest, typeof(PlaceDto))).Result!;
            }
            catch (Exception exp)
            {
                Log.LogError(exp, "Place Import | An error occurred while communicating with Sync Service for OpenLocalRequest");
            }
            return psaImportDetailResponse;
        }

        /// <summary>
        /// Returns the Items of the reply payload, or null when there is no reply, the payload has
        /// another type, or the request throws.
        /// </summary>
        public static List<AreaSummaryDTO>? GetAreasDataFromLocalPlaceFile(string packagePath)
        {
            IGuiToConnectSyncServiceCommunicationService guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            try
            {
                var importTemplatedAreasRequest = new PlaceFirstMessageDto()
                {
                    MessageType = PlaceFirstMessageTypeEnum.ImportTemplatedAreasRequest.ToString(),
                    Payload = new ImportPlaceChildDetailsRequestDto()
                    {
                        PackagePath = packagePath
                    }
                };
                var response = Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(importTemplatedAreasRequest, typeof(LocalPackageItemsPayload<List<AreaSummaryDTO>>))).Result;
                // The as cast yields null instead of throwing when the payload is not the expected
                // generic type.
                var areasDetails = response?.Payload as LocalPackageItemsPayload<List<AreaSummaryDTO>>;
                return areasDetails?.Items;
            }
            catch (Exception exp)
            {
                Log.LogError(exp, "Place Import | An error occurred while communicating with Sync Service for ImportTemplatedAreasRequest");
                return null;
            }
        }

        /// <summary>
        /// Called from tool's wpf UI framework.
        /// </summary>
        public static string GetDetailsFromPackage(PlaceFirstMessageDto placeFirstMessageDto)
        {
            UtilityFunctions.SetWaitCursor();
            IGuiToConnectSyncServiceCommunicationService guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            // An empty string is returned on failure, so callers must read an empty result as an
            // error.
            string inspectSyncResponse = string.Empty;
            try
            {
                // Sends the caller's message unchanged, with 300000L and an Information log level,
                // and returns the reply as a string.
                inspectSyncResponse = Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(placeFirstMessageDto, 300000L, LogLevel.Information)).Result!;
            }
            catch (Exception exp)
            {
                Log.LogError(exp, "Place Import | An error occurred while communicating with Sync Service during {MessageType} import", placeFirstMessageDto.MessageType);
                ShowErrorMessageAndReloadMFE();
            }
            finally
            {
                UtilityFunctions.SetDefaultCursor();
            }
            return inspectSyncResponse;
        }

        /// <summary>
        /// Designed to Retry and Reload
        /// </summary>
        private static void ShowErrorMessageAndReloadMFE()
        {
            // The error is shown first; the refresh event that follows reloads the place screen so
            // the user can try again.
            PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ConnectionErrorMsgText));
            UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(args);
        }
    }
}
