/*
 * Turns each text message from the GUI into a text reply. The message type is read first, and a
 * switch picks how to handle it. Most cases go through RequestHandler, which parses the message
 * into a PlaceFirstMessageDto (with a given payload type if one is passed), runs a delegate, and
 * serializes a non-null result to JSON. Download and upload cases wrap the parsed DTO in a
 * SyncServiceRequest through CreateSyncServiceRequest. The three child-import types go through
 * HandleImportPlaceRequest. Every failure path, including a caught exception, replies with
 * ErrorResponse.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.ConnectSyncService.Infrastructure.CachingFramework;
using Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication;
using Belridor.Gulliver.ConnectSyncService.TemplatedProject;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.ConnectSyncService.GuiCommunication
{

    /// <summary>
    /// Stateless dispatcher. The services it needs are fetched from ConnectSyncServicesContainer or
    /// called as static members each time a message is handled.
    /// </summary>
    [BelridorLogging]
    public static class MessageProcessingService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Reply sent for an unknown message type, an unparseable message, a handler that returns
        /// null, or an exception.
        /// </summary>
        private const string ErrorResponse = "Error";

        /// <summary>
        /// The reply is either JSON from RequestHandler or HandleImportPlaceRequest, a raw cache
        /// path, or ErrorResponse.
        /// </summary>
        public static string ProcessReceivedMessage(string message)
        {
            // Starts as the error reply so the paths that only break (the default case and an
            // empty cache path) and the catch block return it.
            var response = ErrorResponse;
            try
            {
                // Only the type is read here; each case decides how the full message and its
                // payload are parsed.
                var messageType = PlaceFirstMessageDto.GetMessageType(message);
                switch (messageType)
                {
                    case TelsaTra.PlaceFirstMessageTypeEnum.OpenLocalRequest:
                    case TelsaTra.PlaceFirstMessageTypeEnum.OpenPlaceFirstFromCloudRequest:
                        // Both open types parse their payload as OpenArtifactRequestDto. The
                        // request is run at once by passing it to its own OnProcessing, and only
                        // the DTO half of the returned tuple becomes the reply.
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            var request = CreateSyncServiceRequest(guiToConnectSyncRequestDto, PlaceFirstDownloadService.GetArtifact);
                            return request.OnProcessing(request).responseDto;
                        }, typeof(OpenArtifactRequestDto));

                    case TelsaTra.PlaceFirstMessageTypeEnum.DownloadTemplateRequest:
                        // No payload type is given, so the default TryParse overload is used.
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            var request = CreateSyncServiceRequest(guiToConnectSyncRequestDto, TemplateDownloadService.Download);
                            return request.OnProcessing(request).responseDto;
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.DownloadTemplatedCssRequest:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            var request = CreateSyncServiceRequest(guiToConnectSyncRequestDto, TemplatedSystemDownloadService.GetTemplatedSystem);
                            return request.OnProcessing(request).responseDto;
                        });                    
                        
                    case TelsaTra.PlaceFirstMessageTypeEnum.OpenCxfCssLocalRequest:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            // Any other payload type makes the delegate return null, so the reply
                            // is ErrorResponse. No place ID exists here, so Guid.Empty is passed.
                            if (guiToConnectSyncRequestDto.Payload is OpenLocalRequestDto localPackageRequestDto)
                            {
                                return ConnectSyncServicesContainer.GetPlaceImportService()
                                    .GetPlaceInfo(localPackageRequestDto.PackagePath, Guid.Empty, guiToConnectSyncRequestDto.ID);
                            }

                            return null;
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.UploadPlaceFirst:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            // The upload is handed to the upload service with a cleanup callback
                            // and a notification-manifest writer as the error callback. The
                            // delegate returns null, so RequestHandler replies with ErrorResponse
                            // rather than a JSON body.
                            PlaceFirstUploadService.OnNewUploadRequest(CreateSyncServiceRequest(
                                guiToConnectSyncRequestDto,
                                PlaceFirstUploadService.UploadBasedOnAction,
                                PlaceFirstUploadService.PerformUploadCleanup,
                                ConnectSyncServiceNotificationsGenerator.WriteNotificationManifest));

                            return null;
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.UserLoggingOut:

                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            // The local package cache is cleared before the logout handling runs.
                            LocalPackageCachingService.Reset();
                            UserLogoutService.OnUserLogout();
                            return null;
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.GetNotificationsRequest:
                        // The generator method is passed directly as the handler, so its returned
                        // DTO is serialized as the reply.
                        return RequestHandler(message, messageType, ConnectSyncServiceNotificationsGenerator.GetCssNotifications);

                    case TelsaTra.PlaceFirstMessageTypeEnum.GetUploadFailures:
                        return RequestHandler(message, messageType, ConnectSyncServiceNotificationsGenerator.GetUploadFailures);

                    case TelsaTra.PlaceFirstMessageTypeEnum.UploadTemplateRequest:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            // Same hand-off as the place upload, but with the template upload,
                            // cleanup and manifest methods; the reply is likewise ErrorResponse.
                            TemplateUploadService.OnNewUploadRequest(CreateSyncServiceRequest(
                                guiToConnectSyncRequestDto,
                                TemplateUploadService.UploadTemplateProject,
                                TemplateUploadService.PerformUploadCleanup,
                                ConnectSyncServiceNotificationsGenerator.WriteNotificationManifestForTemplate));

                            return null;
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.UploadTemplatedCssRequest:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            // Same hand-off pattern for templated systems, also ending in
                            // ErrorResponse as the reply.
                            TemplatedSystemUploadService.OnNewUploadRequest(CreateSyncServiceRequest(
                                guiToConnectSyncRequestDto,
                                TemplatedSystemUploadService.UploadTemplateProject,
                                TemplatedSystemUploadService.PerformUploadCleanup,
                                ConnectSyncServiceNotificationsGenerator.WriteNotificationManifestForTemplatedSystem));

                            return null;
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.ExportPlaces:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            var placeExportService = ConnectSyncServicesContainer.GetPlaceExportService();
                            // The export services list comes from the same export service instance
                            // that performs the export.
                            return placeExportService.ExportPlaceAndAssociatedData(guiToConnectSyncRequestDto, placeExportService.GetExportServices());
                        });

                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportPlaceDetailsRequest:
                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportTemplatedAreasRequest:
                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportTemplateDetailsRequest:
                        // These three types share one parse as ImportPlaceChildDetailsRequestDto
                        // and differ only inside HandleImportPlaceRequest.
                        return HandleImportPlaceRequest(message, messageType);

                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportTemplatedSystemDetailsRequest:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            var response = ConnectSyncServicesContainer.GetTemplatedSystemImportService().GetTemplatedSystemInfo(guiToConnectSyncRequestDto);
                            // The reply carries the request ID. This case sets it here; the
                            // template parent case below leaves the ID to GetTemplateInfo.
                            response.ID = guiToConnectSyncRequestDto.ID;
                            return response;
                        }, typeof(ImportTemplatedSystemDetailsRequestDto));
                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportTemplateParentRequest:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            var response = ConnectSyncServicesContainer.GetTemplateImportService().GetTemplateInfo(guiToConnectSyncRequestDto);
                            return response;
                        }, typeof(ImportTemplateDetailsRequestDto));                    
                        
                    case TelsaTra.PlaceFirstMessageTypeEnum.OpenTemplatedSystemCssRequest:

                        return RequestHandler(message, messageType, (guiToConnectSyncRequestDto =>
                            {                              
                                // Result blocks this call until the workflow lookup finishes. A
                                // failure surfaces as an AggregateException, which the outer catch
                                // turns into ErrorResponse.
                                var response = TemplatedSystemWorkflowService.GetTemplatedSystemWorkflowType(guiToConnectSyncRequestDto).Result;
                                return response;
                            }), typeof(OpenTemplatedSystemRequestDto));

                    case TelsaTra.PlaceFirstMessageTypeEnum.ReloadPackageContents:
                        return RequestHandler(message, messageType, guiToConnectSyncRequestDto =>
                        {
                            // Only clears the cache; the reply is ErrorResponse because the
                            // delegate returns null.
                            LocalPackageCachingService.Reset();
                            return null;
                        });
                    case TelsaTra.PlaceFirstMessageTypeEnum.GetMyRoomXCLocalCachePath:
                        // This case skips parsing and replies with the plain path text, not JSON.
                        // A null or whitespace path leaves the reply as ErrorResponse.
                        var pathToCacheFiles = LocalPackageCachingService.GetLocalCachePath();
                        if (!string.IsNullOrWhiteSpace(pathToCacheFiles))
                        {
                            response = pathToCacheFiles;
                        }
                        break;
                    case TelsaTra.PlaceFirstMessageTypeEnum.ClearCacheOrPendingUploadRequest:
                        // The cache service is fetched when this case runs, and its method is
                        // bound as the handler.
                        return RequestHandler(message, messageType, ConnectSyncServicesContainer.GetPlaceFirstCacheService().ClearCacheOrPendingUpload,
                            typeof(ClearCacheOrPendingUploadRequestDto));

                    case TelsaTra.PlaceFirstMessageTypeEnum.GetCacheContentsRequest:
                        return RequestHandler(message, messageType, ConnectSyncServicesContainer.GetPlaceFirstCacheService().GetCacheContents);
                    default:
                        // Logs the whole unrecognized message; the reply stays ErrorResponse.
                        Log.LogInformation("Connect sync service | Cannot process the message since the format could not be recognized. Message: {Message}", message);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, handlers or serialization ends here. Since response
                // is only changed on a path that cannot throw afterwards, the value returned is
                // ErrorResponse.
                Log.LogError(ex, "An error occurred while processing message received from GUI");
            }

            return response;
        }

        /// <summary>
        /// Shared parse, run and serialize step. Returns ErrorResponse when parsing fails or when
        /// the handler returns null, and the JSON of the handler's DTO otherwise.
        /// </summary>
        private static string RequestHandler(
            string request,
            TelsaTra.PlaceFirstMessageTypeEnum requestType,
            Func<PlaceFirstMessageDto, PlaceFirstMessageDto> requestHandlerMetod,
            Type payloadType = null)
        {
            Log.LogInformation("Received {RequestType} from GUI", requestType);

            // With no payloadType the untyped TryParse overload is used; otherwise the payload is
            // parsed as the given type.
            if (!(payloadType == null ? PlaceFirstMessageDto.TryParse(request, out PlaceFirstMessageDto guiToConnectSyncRequestDto)
                : PlaceFirstMessageDto.TryParse(request, out guiToConnectSyncRequestDto, payloadType)))
            {
                Log.LogInformation("Connect sync service | Cannot process the message since it is not " +
                    "in correct format. Message: {Request}", request);
                return ErrorResponse;
            }

            // The null-conditional call makes a missing handler act like a handler that returned
            // null.
            var responseDto = requestHandlerMetod?.Invoke(guiToConnectSyncRequestDto);
            if (responseDto == null)
            {
                return ErrorResponse;
            }

            // The whole response DTO is serialized and logged before being returned to the GUI.
            var responseMessage = JsonConvert.SerializeObject(responseDto);
            Log.LogInformation("Sending response of {RequestType} to GUI: {ResponseMessageDetails}", requestType, responseMessage);

            return responseMessage;
        }

        /// <summary>
        /// Bundles the parsed message with its callbacks. The cleanup and error callbacks are left
        /// null for the download requests, which only use OnProcessing.
        /// </summary>
        private static SyncServiceRequest CreateSyncServiceRequest(
            PlaceFirstMessageDto guiToConnectSyncRequestDto,
            Func<SyncServiceRequest, (PlaceFirstMessageDto responseDto, ProcessingResult result)> actionToPerform,
            Action<string, PlaceFirstMessageDto> actionOnCleanup = null,
            Action<SyncServiceRequest, ErrorInformation> actionOnError = null)
        {
            var request = new SyncServiceRequest
            {
                PlaceFirstMessageDto = guiToConnectSyncRequestDto,
                OnProcessing = actionToPerform,
                OnCleanup = actionOnCleanup,
                OnError = actionOnError
            };

            return request;
        }

        /// <summary>
        /// Parses the message as ImportPlaceChildDetailsRequestDto, then picks the import service
        /// by messageType. Returns the JSON reply, or ErrorResponse when parsing fails or the
        /// service returns null.
        /// </summary>
        private static string HandleImportPlaceRequest(
            string requestMessage,
            TelsaTra.PlaceFirstMessageTypeEnum messageType)
        {
            var response = ErrorResponse;

            if (PlaceFirstMessageDto.TryParse(requestMessage, out PlaceFirstMessageDto guiToConnectSyncRequestDto, typeof(ImportPlaceChildDetailsRequestDto)))
            {
                Log.LogInformation("Received ImportPlaceDetailsRequest from GUI: {GuiToConnectSyncRequestDto}",
                        JsonConvert.SerializeObject(guiToConnectSyncRequestDto));

                // The payload is cast to the type it was parsed as so PlaceID is available to the
                // place case.
                var importRequestDto = (ImportPlaceChildDetailsRequestDto)guiToConnectSyncRequestDto.Payload;
                PlaceFirstMessageDto responseDto = null;

                // A message type other than the three below leaves responseDto null, which
                // produces ErrorResponse.
                switch (messageType)
                {
                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportTemplatedAreasRequest:
                        responseDto = ConnectSyncServicesContainer.GetAreaImportService().GetAreaInfo(guiToConnectSyncRequestDto);
                        break;
                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportTemplateDetailsRequest:
                        responseDto = ConnectSyncServicesContainer.GetTemplateImportService().GetTemplatesInfo(guiToConnectSyncRequestDto);
                        break;
                    case TelsaTra.PlaceFirstMessageTypeEnum.ImportPlaceDetailsRequest:
                        // The place case needs PackagePath, so the payload must be an
                        // ImportPackageDetailsRequestDto. Any other type throws
                        // InvalidCastException, which the caller's catch turns into ErrorResponse.
                        responseDto = ConnectSyncServicesContainer.GetPlaceImportService().GetPlaceInfo(
                            ((ImportPackageDetailsRequestDto)importRequestDto).PackagePath, importRequestDto.PlaceID, guiToConnectSyncRequestDto.ID);
                        break;
                }

                // A null result from a service is logged and answered with ErrorResponse.
                if (responseDto != null)
                {
                    response = JsonConvert.SerializeObject(responseDto);
                    Log.LogInformation("Sending ImportPlaceDetailsRequestDto place response to GUI: {Response}", response);
                }
                else
                {
                    Log.LogInformation("Connect sync service | Cannot Import Place item {MessageType}", messageType);
                }
            }
            else
            {
                Log.LogInformation("Connect sync service | Cannot process the message since it is not in correct format. Message: {RequestMessage}",
                    requestMessage);
            }

            return response;
        }
    }
}
