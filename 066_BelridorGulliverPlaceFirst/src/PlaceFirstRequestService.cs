/*
 * Routes request strings from the embedded page to handlers chosen by message type, parsing each
 * into a PlaceFirstMessageDto and, for typed requests, checking the payload class before the
 * handler runs. Replies reach the page only through SendResponse and the ResponseCreated event,
 * and the close URL of an opened item goes out through SourceUrlSet. Parse failures and handlers
 * that return false go through ShowErrorMessageAndReloadMFE, which shows a localized error and
 * publishes a refresh of the place screen. Local mode lives in
 * PlaceImportUIService.LocalPlacePackagePath: local open and import requests copy it into their
 * payloads, and ResetLocalMode clears it when the application closes or the page returns to its
 * root URL.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.PlaceFirst.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using BelridorI18NReader = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public class PlaceFirstRequestService : IWebViewRequestService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Used for creating and opening connected templates and for fetching skeleton templates.
        /// </summary>
        private readonly ITemplateMessageProcessingService templateMessageProcessingService;
        /// <summary>
        /// Used only by OpenTemplatedSystem.
        /// </summary>
        private readonly ITemplatedSystemMessageProcessingService templatedSystemMessageProcessingService;
        /// <summary>
        /// Localized string id for the generic error text, used by the default branch and as the
        /// fallback key in ShowErrorMessageAndReloadMFE.
        /// </summary>
        private const int DefaultUserErrorMessageStringId = 36696;

        /// <summary>
        /// Carries every reply string built here; because it is raised with a null-conditional
        /// call, replies are dropped silently when nothing is subscribed.
        /// </summary>
        public event EventHandler<string> ResponseCreated;
        /// <summary>
        /// Raised with the OnCloseUrl of an opened artifact, template or templated system; the
        /// artifact and template paths raise it even when that URL is null, the templated system
        /// path only when it is non-null.
        /// </summary>
        public event EventHandler<string> SourceUrlSet;

        public PlaceFirstRequestService(ITemplateMessageProcessingService templateMessageProcessingService, ITemplatedSystemMessageProcessingService templatedSystemMessageProcessingService)
        {
            this.templateMessageProcessingService = templateMessageProcessingService;
            this.templatedSystemMessageProcessingService = templatedSystemMessageProcessingService;
            // Subscribing at construction means closing the application clears local mode even if
            // no request was ever processed.
            ConfigureEventSubscriptions();
        }

        public void ProcessRequest(string request)
        {
            // Only the message type is read here; full parsing happens in the two helpers, so a
            // known type with a malformed body reaches their error path, while an unknown type
            // falls to the default branch.
            switch (PlaceFirstMessageDto.GetMessageType(request))
            {
                case PlaceFirstMessageTypeEnum.OpenArtifactMessage:
                    {
                        // ProcessOpenArtifact always returns true, so only a parse failure or a
                        // wrong payload class triggers the error and refresh.
                        HandleRequestOfType<OpenArtifactRequestDto>(request, ProcessOpenArtifact);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.RequestSingedArtifactUrlMessage:
                    {
                        // Uses the same payload class as opening an artifact but starts the
                        // caching sequence instead; that method's bool result decides whether the
                        // error path runs.
                        HandleRequestOfType<OpenArtifactRequestDto>(request, GetArtifactService.BeginCacheArtifactSequence);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.PWALoadedMessage:
                    {
                        Log.LogInformation("Place-First | PWA is loaded, proceeded to authenticate it");
                        // The task is discarded, so ProcessRequest returns before authentication
                        // data is sent; the async method catches its own exceptions, so a failure
                        // is logged rather than left unobserved.
                        _ = SendPlaceFirstAuthenticationDataAsync();
                        break;
                    }

                case PlaceFirstMessageTypeEnum.OpenLocal:
                    {
                        // The request body is not parsed for this type or for project creation
                        // below; only the type matters.
                        PlaceFirstMessageProcessingService.OpenLocalArtifact();
                        break;
                    }

                case PlaceFirstMessageTypeEnum.CreateProjectMessageType:
                    {
                        PlaceFirstMessageProcessingService.CreateNewProject();
                        break;
                    }

                case PlaceFirstMessageTypeEnum.CreateTemplateMessageType:
                    {
                        // Only parsing is checked here; the creation service receives the whole
                        // message without a payload class check.
                        HandleRequestAnyType(request, templateMessageProcessingService.CreateConnectedTemplate);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.OpenTemplateMessage:
                    {
                        HandleRequestAnyType(request, OpenTemplate);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.GetSkeletonTemplatesMessage:
                    {
                        HandleRequestAnyType(request, GetSkeletonTemplates);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.OpenTemplatedSystemMessage:
                    {
                        HandleRequestAnyType(request, OpenTemplatedSystem);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.ExportProject:
                    {
                        // No payload class is checked before export; the whole message is logged
                        // and handed on.
                        HandleRequestAnyType(request, (PlaceFirstMessageDto placeFirstMessageDto) =>
                        {
                            Log.LogInformation("myRoomXC | Proceeded to export place: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(placeFirstMessageDto));
                            PlaceExportRequestHandler.Export(placeFirstMessageDto);
                        });
                        break;
                    }

                // The three child types share one payload class for parsing, and
                // ImportLocalPlaceItem accepts it, and the two classes below, through their common
                // ImportPackageDetailsRequestDto base.
                case PlaceFirstMessageTypeEnum.ImportSpaceMessage:
                case PlaceFirstMessageTypeEnum.ImportLoadControlMessage:
                case PlaceFirstMessageTypeEnum.ImportLoadMessage:
                    {
                        HandleRequestOfType<ImportPlaceChildDetailsRequestDto>(request, ImportLocalPlaceItem);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.ImportTemplatedSystemDetailsMessage:
                    {
                        HandleRequestOfType<ImportTemplatedSystemDetailsRequestDto>(request, ImportLocalPlaceItem);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.ImportTemplateDetailsMessage:
                    {
                        HandleRequestOfType<ImportTemplateDetailsRequestDto>(request, ImportLocalPlaceItem);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.RequestBulkTransferMessage:
                    {
                        HandleRequestOfType<BulkRemoteTransferDto>(request, (bulkTransferDto, _) =>
                        {
                            // A null service makes the lambda return false, which shows the error
                            // and refreshes the place screen instead of starting a transfer.
                            IBulkTransferMessageProcessingService bulkTransferMessageProcessingService = PlaceFirstServicesContainer.GetBulkTransferMessageProcessingService();
                            if (bulkTransferMessageProcessingService == null)
                            {
                                return false;
                            }                            
                            bulkTransferMessageProcessingService.MultiSystemRemoteTransfer(bulkTransferDto);
                            return true;
                        });
                        break;
                    }

                case PlaceFirstMessageTypeEnum.RequestBulkFirmwareUploadMessage:
                    {
                        HandleRequestOfType<BulkUploadDto>(request, (bulkUploadDto, _) =>
						{
                            // The three bulk jobs share RequestXCBulkOperation; the message type
                            // passed in tells subscribers which job was requested.
                            return RequestXCBulkOperation(PlaceFirstMessageTypeEnum.RequestBulkFirmwareUploadMessage, bulkUploadDto);
                        });
                        break;
                    }

                case PlaceFirstMessageTypeEnum.RequestBulkMigrationToBelridorConnectMessage:
                    {
                        HandleRequestOfType<BulkUploadDto>(request, (bulkMigrationToBelridorConnectDto, _) =>
                        {
                            return RequestXCBulkOperation(PlaceFirstMessageTypeEnum.RequestBulkMigrationToBelridorConnectMessage, bulkMigrationToBelridorConnectDto);
                        });
                        break;
                    }

                case PlaceFirstMessageTypeEnum.RequestBulkQSFirmwareUpgradeMessage:
                    {
                        HandleRequestOfType<BulkUploadDto>(request, (bulkQSFirmwareUpgradeDto, _) =>
                        {
                            return RequestXCBulkOperation(PlaceFirstMessageTypeEnum.RequestBulkQSFirmwareUpgradeMessage, bulkQSFirmwareUpgradeDto);
                        });
                        break;
                    }

                case PlaceFirstMessageTypeEnum.GetCacheContentsMessage:
                    {
                        // A reply is sent only when the response passes validation in
                        // GetCacheContents.
                        HandleRequestAnyType(request, GetCacheContents);
                        break;
                    }

                case PlaceFirstMessageTypeEnum.IntegratePlaceMessage:
                    {
                        // One-way forward: nothing is sent back to the page from here.
                        HandleRequestAnyType(request, PlaceFirstMessageProcessingService.ForwardMessageToCssOneWay);
                        break;
                    }

                default:
                    {
                        // Unlike parse failures in the helpers, an unknown type shows the error
                        // but publishes no screen refresh.
                        Log.LogError("Place-First | Error while parsing the mfe request. Error: {Request}", request);
                        PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(DefaultUserErrorMessageStringId));
                        break;
                    }
            }
        }

        /// <summary>
        /// On success the authentication data string is sent unchanged as a reply; on any exception
        /// it is only logged, so the page gets no authentication reply.
        /// </summary>
        private async Task SendPlaceFirstAuthenticationDataAsync()
        {
            try
            {
                string authenticationData = await PlaceFirstPWAContext.GetAuthenticationDataAsync();
                SendResponse(authenticationData);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-First | Exception occurred while sending authentication data");
            }
        }

        /// <summary>
        /// Parses with the expected payload class, confirms the runtime class, logs, then calls the
        /// handler; any of the three failures (parse, wrong class, handler returning false) ends in
        /// ShowErrorMessageAndReloadMFE.
        /// </summary>
        private static void HandleRequestOfType<PayloadType>(string request,
            Func<PayloadType, PlaceFirstMessageDto, bool> processRequestAndReturnSuccessMethod)
            where PayloadType : IPlaceFirstMessagePayload
        {
            var payloadType = typeof(PayloadType);
            // Passing the payload class lets TryParse read the body into that class.
            if (!PlaceFirstMessageDto.TryParse(request, out var requestAsMessageDto, payloadType))
            {
                ShowErrorMessageAndReloadMFE(request);
                return;
            }

            PayloadType requestAsMessagePayload;
            // Guards against a parse that succeeds with a payload of another class or a null
            // payload, since a null fails the pattern match; the matched object is the same
            // instance held in requestAsMessageDto.Payload.
            if (requestAsMessageDto.Payload is PayloadType requestPayloadType)
            {
                requestAsMessagePayload = requestPayloadType;
            }
            else
            {
                ShowErrorMessageAndReloadMFE(request);
                return;
            }

            Log.LogInformation("Place-First | Beginning to process request: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(requestAsMessageDto));
            if (!processRequestAndReturnSuccessMethod(requestAsMessagePayload, requestAsMessageDto))
            {
                ShowErrorMessageAndReloadMFE(request);
                return;
            }
        }

        /// <summary>
        /// No payload class check and no success flag: handlers of this shape cannot trigger the
        /// error path, so one that meets an unexpected payload just does nothing.
        /// </summary>
        private static void HandleRequestAnyType(string request, Action<PlaceFirstMessageDto> processRequestMethod)
        {
            if (!PlaceFirstMessageDto.TryParse(request, out var requestAsMessageDto))
            {
                ShowErrorMessageAndReloadMFE(request);
                return;
            }

            Log.LogInformation("Place-First | Beginning to process request: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(requestAsMessageDto));
            processRequestMethod(requestAsMessageDto);
        }

        private void OpenTemplate(PlaceFirstMessageDto placeFirstMessageDto)
        {
            // A payload of any other class is ignored without a log or error message.
            if (placeFirstMessageDto.Payload is OpenTemplateRequestDto templateRequest)
            {
                Log.LogInformation("myRoomXC | Proceeded to open template: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(placeFirstMessageDto));
                // For a local template the package path is overwritten from the shared local path,
                // which is null after ResetLocalMode.
                if (templateRequest.IsLocal)
                {
                    templateRequest.PackagePath = PlaceImportUIService.LocalPlacePackagePath;
                    Log.LogInformation("myRoomXC | Processing Open template request; Setting local package path to: {PackagePath}", templateRequest.PackagePath);
                }

                // The template is opened before SourceUrlSet is raised, and the event fires even
                // when OnCloseUrl is null.
                templateMessageProcessingService.OpenConnectedTemplate(placeFirstMessageDto);
                SourceUrlSet?.Invoke(this, templateRequest.OnCloseUrl);
            }
        }

        private void OpenTemplatedSystem(PlaceFirstMessageDto placeFirstMessageDto)
        {
            if (placeFirstMessageDto.Payload is OpenTemplatedSystemRequestDto templatedSystemRequest)
            {
                Log.LogInformation("myRoomXC | Proceeded to open templated system project: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(placeFirstMessageDto));                
                templatedSystemMessageProcessingService.OpenTemplatedSystem(placeFirstMessageDto);
                // Only here is a null close URL filtered out before raising SourceUrlSet.
                if (templatedSystemRequest.OnCloseUrl != null)
                {
                    SourceUrlSet?.Invoke(this, templatedSystemRequest.OnCloseUrl);
                }
            }
        }

        /// <summary>
        /// Writing PackagePath on the payload is visible through fullMessageDto, because
        /// HandleRequestOfType passes the same payload object it found in fullMessageDto.Payload;
        /// GetDetailsFromPackage then reads the whole message. It always returns true, so a reply
        /// is always sent.
        /// </summary>
        private bool ImportLocalPlaceItem(ImportPackageDetailsRequestDto importRequestPayload, PlaceFirstMessageDto fullMessageDto)
        {
            importRequestPayload.PackagePath = PlaceImportUIService.LocalPlacePackagePath;
            Log.LogInformation("Place Import | Proceeded to import place details: {FullMessageDto}", JsonConvert.SerializeObject(fullMessageDto));
            string response = PlaceImportUIService.GetDetailsFromPackage(fullMessageDto);
            Log.LogInformation("Place Import | Proceeded to send import response: {PlaceFirstMessageResponse}", response);
            SendResponse(response);
            return true;
        }

        private bool ProcessOpenArtifact(OpenArtifactRequestDto openArtifactRequestDto, PlaceFirstMessageDto placeFirstMessageDto)
        {
            // Example: IsLocal false with ArtifactHref "" logs a warning and returns true, so no
            // error is shown and SourceUrlSet is not raised; IsLocal true with an empty href
            // continues.
            if (!openArtifactRequestDto.IsLocal && string.IsNullOrEmpty(openArtifactRequestDto.ArtifactHref))
            {
                Log.LogWarning("Place-First | Could not open as artifact href is empty: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(placeFirstMessageDto));
                return true;
            }

            if (openArtifactRequestDto.IsLocal)
            {
                openArtifactRequestDto.PackagePath = PlaceImportUIService.LocalPlacePackagePath;
                Log.LogInformation("Processing Open Artifact request; Setting local package path to: {PackagePath}", openArtifactRequestDto.PackagePath);
            }

            Log.LogInformation("Place-First | Proceeded to download artifact: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(placeFirstMessageDto));
            // In test mode the download is skipped, but SourceUrlSet is still raised and true
            // returned.
            if (!PlaceFirstUtilities.IsInTestMode)
            {
                GetArtifactService.BeginOpenArtifactSequence(openArtifactRequestDto, placeFirstMessageDto);
            }
            SourceUrlSet?.Invoke(this, openArtifactRequestDto.OnCloseUrl);
            return true;
        }

        /// <summary>
        /// Messages of every type except SetContext are returned unchanged.
        /// </summary>
        public string GetFilteredLogMessage(string message)
        {
            // Set Context message should not be logged fully because CSS Token is part of it
            if (PlaceFirstMessageDto.GetMessageType(message).Equals(PlaceFirstMessageTypeEnum.SetContext))
            {
                if (!PlaceFirstMessageDto.TryParse(message, out var messageDto, typeof(SetContextDto)))
                {
                    return $"type: {PlaceFirstMessageTypeEnum.SetContext}";
                }
                
                // The as-cast yields null for another payload class; the null-conditional reads
                // then leave those fields empty in the rebuilt text.
                SetContextDto contextDto = messageDto.Payload as SetContextDto;
                message = $"type: {messageDto.MessageType}, id: {messageDto.ID}, tool: {contextDto?.Tool}, " +
                    $"version: {contextDto?.Version}, isOffline {contextDto?.IsOffline}, capabilities: {JsonConvert.SerializeObject(contextDto?.Capabilities)}";
            }
            return message;
        }

        /// <summary>
        /// Public so callers outside the request handlers can push replies through the same event.
        /// </summary>
        public void SendResponse(string response)
        {
            ResponseCreated?.Invoke(this, response);
        }

        public void HandleSourceChanged(string newSourceUrl)
        {
            Log.LogInformation("Place-First | Source URL changed to {NewSourceUrl}", newSourceUrl);
            // Only an exact match with the root URL, or the root URL followed by "#", resets local
            // mode; any other path or query string leaves it unchanged.
            if (newSourceUrl.Equals(ApiConstants.PlaceFirstNavigationUrl) || newSourceUrl.Equals(ApiConstants.PlaceFirstNavigationUrl + "#"))
            {
                // Navigated reset; places the user on the app root  
                ResetLocalMode();
            }
        }

        /// <summary>
        /// Every caller in this class passes only the request, so the default string id is always
        /// used here.
        /// </summary>
        private static void ShowErrorMessageAndReloadMFE(string mfeRequest, I18NStringKey userMessageStringKey = null)
        {
            Log.LogWarning("Place-First | Unable to parse message: {MfeRequest}", mfeRequest);
            PlaceFirstUtilities.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(userMessageStringKey ?? DefaultUserErrorMessageStringId));

            // The refresh targets PlaceFirstScreen, which reloads the page after a bad request.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Clears the shared local package path first, so later local requests pick up no old
        /// package, then sends GetOnlineModeMessage with a fresh GUID id.
        /// </summary>
        internal static void ResetLocalMode()
        {
            PlaceImportUIService.LocalPlacePackagePath = null;
            PlaceFirstMessageDto resetRequest = new PlaceFirstMessageDto
            {
                ID = Guid.NewGuid().ToString(),
                MessageType = PlaceFirstMessageTypeEnum.GetOnlineModeMessage.ToString(),
            };
            // If the communication service is not registered, only the local path is cleared and
            // no message is sent.
            PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>()?.SendRequestToConnectSyncService(resetRequest, true);
        }

        private void GetSkeletonTemplates(PlaceFirstMessageDto placeFirstMessageDto)
        {
            Log.LogInformation("myRoomXC | Proceeded to Get skeleton templates: {PlaceFirstMessageDto}", JsonConvert.SerializeObject(placeFirstMessageDto));
            // The service's response string is passed to the page unchanged.
            string response = templateMessageProcessingService.GetSkeletonTemplates(placeFirstMessageDto);

            Log.LogInformation("myRoomXC | Proceeded to send skeleton templates response: {SkeletonTemplatesResponse}", response);
            SendResponse(response);
        }

        private void GetCacheContents(PlaceFirstMessageDto placeFirstMessageDto)
        {
            Log.LogInformation("Place-First | Getting cache contents: {PlaceFirstMessageDto}", placeFirstMessageDto);
            // The response is parsed again as GetCacheContentsResponseDto, and only when that
            // succeeds with a payload of that class is the original string forwarded unchanged.
            string response = PlaceFirstMessageProcessingService.ForwardMessageToCssAndWaitForResponse(placeFirstMessageDto);
            
            if (PlaceFirstMessageDto.TryParse(response, out var fullMessageDto, typeof(GetCacheContentsResponseDto)) &&
                fullMessageDto.Payload is GetCacheContentsResponseDto)
            {
                SendResponse(response);
                return;
            }

            // On a bad response only this log entry is written: no reply and no error message, so
            // the page receives nothing for its request.
            Log.LogInformation(
                "Place-First | Received bad {MessageType} from CSS: {PlaceFirstMessage}",
                PlaceFirstMessageTypeEnum.GetCacheContentsResponse.ToString(), placeFirstMessageDto);
        }

        private void ConfigureEventSubscriptions()
        {
            // The event arguments are ignored; every ApplicationClosed event resets local mode.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, 
                (args) => 
                {
                    ResetLocalMode();
                }, UICommunicationType.ApplicationClosed);
        }

        /// <summary>
        /// Returns false only when validation fails, which sends HandleRequestOfType down its error
        /// path; otherwise it returns true right after scheduling, because the UI-thread publish is
        /// not awaited and its outcome does not affect the result.
        /// </summary>
        private static bool RequestXCBulkOperation(PlaceFirstMessageTypeEnum requestType, BulkUploadDto bulkOperationDto)
        {           
            if (!bulkOperationDto.Validate())
            {
                Log.LogError("XC Bulk Operation | Received invalid or missing {PayloadType}.", bulkOperationDto.GetType().Name);
                return false;
            }
            // Current integration limitation requires switching to UI thread to load legacy "OneComms"                 
            UtilityFunctions.RunOnUIThreadAsync(System.Windows.Application.Current.Dispatcher, () => 
            { 
                 // The event data is a tuple of the message type and the payload, so subscribers
                 // must unpack that exact shape.
                 ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.XCBulkOperationRequested, (requestType, bulkOperationDto)));   
            });                                                
            return true;
        }
    }
}
