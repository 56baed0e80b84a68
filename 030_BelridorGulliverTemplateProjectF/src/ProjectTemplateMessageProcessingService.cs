/*
 * Handles template requests arriving as PlaceFirst messages: creating a connected project from a
 * template, opening a downloaded template, and listing the maker-defined skeleton templates. For a
 * user template, a DownloadTemplateRequest is sent to the Connect Sync service, and the local path
 * it returns is passed to the UI service. A maker-defined template is looked up by ID in a list
 * held locally, with no download. Every download goes through DownloadTemplate, which blocks the
 * caller until the reply arrives. On failure, an error is shown and a RefreshPlaceScreen event is
 * published, so the place screen can update its state.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLogging]
    public class ProjectTemplateMessageProcessingService : ITemplateMessageProcessingService
    {
        /// <summary>
        /// Compared with ErrorInformation.Code in GetErrorMessage to choose the dedicated
        /// upload-in-progress message.
        /// </summary>
        private const string UploadInProgressError = "UploadInProgress";

        private static ILogger<ProjectTemplateMessageProcessingService> Log => BelridorLogging<ProjectTemplateMessageProcessingService>.Log;

        /// <summary>
        /// Both creation paths call this with isConnectedTemplate set to true, once they have a
        /// local template path.
        /// </summary>
        public void CreateTemplateProject(string newTemplateName, string sourceTemplatePath, Guid? placeId, bool isConnectedTemplate)
        {
            TemplatedProjectServicesContainer.GetProjectTemplateUIService().CreateTemplateProject(newTemplateName, sourceTemplatePath, placeId, isConnectedTemplate);
        }

        public void CreateConnectedTemplate(PlaceFirstMessageDto createTemplateRequestDto)
        {
            Log.LogInformation("myRoomXC | Proceeded to create template");

            // A direct cast: a payload of any other type throws InvalidCastException, which is not
            // caught here.
            CreateNewTemplateRequestDto payload = (CreateNewTemplateRequestDto)createTemplateRequestDto.Payload;
            string newTemplateName = payload.TemplateName;
            Guid sourceTemplateId = payload.SourceTemplateId;
            Guid placeId = payload.PlaceId;
            Log.LogInformation("myRoomXC | Template type selected: {SourceTemplateType}",payload.SourceTemplateType);
            // Any template type other than User is treated as maker-defined.
            if (payload.SourceTemplateType == TemplateType.UserDefined)
            {
                CreateUserDefinedConnectedTemplate(placeId, sourceTemplateId, newTemplateName);
            }
            else
            {
                CreateBelridorDefinedConnectedTemplate(placeId, sourceTemplateId, newTemplateName);
            }
        }

        public void OpenConnectedTemplate(PlaceFirstMessageDto openTemplateRequestDto)
        {

            // The download is requested before the payload type is checked, so it is sent whatever
            // the payload holds.
            openTemplateRequestDto.MessageType = PlaceFirstMessageTypeEnum.DownloadTemplateRequest.ToString();
            var connectSyncToGuiOpenTemplateResponse = DownloadTemplate(openTemplateRequestDto);
         
            // Both conditions must hold; a successful download whose request payload is not an
            // OpenTemplateRequestDto still takes the error branch.
            if (openTemplateRequestDto.Payload is OpenTemplateRequestDto payload && connectSyncToGuiOpenTemplateResponse != null && connectSyncToGuiOpenTemplateResponse.StatusCode is StatusCode.Success)
            {
                Log.LogInformation("myRoomXC | File path has been retrieved from Connect Sync Service: {TemplatePath}", connectSyncToGuiOpenTemplateResponse.TemplatePath);
                TemplatedProjectServicesContainer.GetProjectTemplateUIService().OpenTemplateProject(connectSyncToGuiOpenTemplateResponse.TemplatePath, payload.IsLocal);
            }
            else
            {
                TemplatedProjectServicesContainer.GetProjectTemplateUIService().ShowError(GetErrorMessage(connectSyncToGuiOpenTemplateResponse));
                //Refresh template and place screen to show error badge and remove loader
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
                // Published after the error is shown, so the place screen is refreshed even though
                // no project was opened.
                Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArgs);
            }
        }

        public string GetSkeletonTemplates(PlaceFirstMessageDto requestDto)
        {
            string skeletonTemplatesMessageForPWA = "";
            try
            {
                // The reply reuses the request ID, so the requester can match the response to its
                // request.
                PlaceFirstMessageDto skeletonTemplatesMessagePayload = new()
                {
                    ID = requestDto.ID,
                    MessageType = PlaceFirstMessageTypeEnum.SkeletonTemplatesResponse.ToString()
                };
                // Starting with an empty list makes the response carry an empty array, not null,
                // when no skeleton templates exist.
                SkeletonTemplatesResponsePayload skeletonTemplatesResponsePayload = new()
                {
                    SkeletonTemplates = []
                };
                foreach (var skeletonTemplateData in PlaceFirstServicesContainer.GetBelridorDefinedTemplateDataService().BelridorDefinedTemplatesDataList)
                {
                    skeletonTemplatesResponsePayload.SkeletonTemplates.Add(new SkeletonTemplate()
                    {
                        TemplateId = skeletonTemplateData.TemplateId,
                        TemplateName = Path.GetFileNameWithoutExtension(skeletonTemplateData.TemplateName)
                    });
                }
                skeletonTemplatesMessagePayload.Payload = skeletonTemplatesResponsePayload;
                // Serialisation is the last step in the try, so any failure leaves the result as
                // the empty string rather than partial JSON.
                skeletonTemplatesMessageForPWA = JsonConvert.SerializeObject(skeletonTemplatesMessagePayload);
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC | An error occurred while constructing Skeleton Templates response for PWA");
            }
            return skeletonTemplatesMessageForPWA;
        }

        public ConnectSyncToGuiOpenTemplateResponse DownloadTemplate(PlaceFirstMessageDto guiToConnectSyncRequestDto)
        {
            IGuiToConnectSyncServiceCommunicationService guiToConnectSyncCommunicationService = PlaceFirstServicesContainer.GetService<IGuiToConnectSyncServiceCommunicationService>();
            // Task.Run moves the call onto a thread-pool thread, so its continuations do not need
            // the caller's context while that thread blocks on Result. Failures surface as
            // AggregateException, and a reply payload of another type makes the cast throw.
            return (ConnectSyncToGuiOpenTemplateResponse)Task.Run(() => guiToConnectSyncCommunicationService.SendRequestAndGetResponse(guiToConnectSyncRequestDto, typeof(ConnectSyncToGuiOpenTemplateResponse))).Result.Payload;
        }
        private void CreateUserDefinedConnectedTemplate(Guid placeId, Guid sourceTemplateId, string newTemplateName)
        {
            // Creating from a user template reuses the DownloadTemplateRequest download; no TemplateName is
            // sent, because the new name is applied only when the project is created.
            OpenTemplateRequestDto openTemplateRequestDto = new()
            {
                PlaceId = placeId,
                TemplateId = sourceTemplateId,
            };
            PlaceFirstMessageDto requestDto = new()
            {
                MessageType = PlaceFirstMessageTypeEnum.DownloadTemplateRequest.ToString(),
                Payload = openTemplateRequestDto,
            };
            var connectSyncToGuiOpenTemplateResponse = DownloadTemplate(requestDto);
            // A null response is treated the same as a non-success status.
            if (connectSyncToGuiOpenTemplateResponse != null && connectSyncToGuiOpenTemplateResponse.StatusCode is StatusCode.Success)
            {
                Log.LogInformation("myRoomXC | File path has been retrieved from Connect Sync Service: {TemplatePath}", connectSyncToGuiOpenTemplateResponse.TemplatePath);
                CreateTemplateProject(newTemplateName, connectSyncToGuiOpenTemplateResponse.TemplatePath, placeId, isConnectedTemplate: true);
            }
            else
            {
                Log.LogWarning("myRoomXC | File path could not been retrieved from Connect Sync Service. Status Code: {StatusCode}", connectSyncToGuiOpenTemplateResponse?.StatusCode);
                // With no response, the message for Unknown is shown.
                TemplatedProjectServicesContainer.GetProjectTemplateUIService().ShowError(PlaceFirstUtilities.GetServiceErrorMessage(connectSyncToGuiOpenTemplateResponse?.ErrorType ?? Belridor.Gulliver.CommonServices.ServiceRequestFailureType.Unknown));
                //Refresh template and place screen to show error badge and remove loader
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UICommunicationType.RefreshPlaceScreen, PlaceFirstUtilities.PlaceFirstScreen);
                Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArgs);
            }
        }
        private void CreateBelridorDefinedConnectedTemplate(Guid placeId, Guid sourceTemplateId, string newTemplateName)
        {
            // Matches by ID only and takes the first match; no match yields null.
            var matchingSkeletonTemplateData = PlaceFirstServicesContainer.GetBelridorDefinedTemplateDataService().BelridorDefinedTemplatesDataList.FirstOrDefault(skeletonTemplateData => skeletonTemplateData.TemplateId == sourceTemplateId);
            if (matchingSkeletonTemplateData is not null)
            {
                CreateTemplateProject(newTemplateName, matchingSkeletonTemplateData.TemplatePath, placeId, isConnectedTemplate: true);
            }
            else
            {
                // In this branch the failure is only logged: no error is shown and no refresh
                // event is published.
                Log.LogWarning("myRoomXC | No matching template found with template Id: {TemplateId}. Place Id: {PlaceId}, Template name: {TemplateName}", sourceTemplateId, placeId, newTemplateName);
            }
        }

        /// <summary>
        /// This method will be used to get valid error message from response.
        /// </summary>
        private static string GetErrorMessage(ConnectSyncToGuiOpenTemplateResponse connectSyncToGuiOpenTemplateResponse)
        {
            // Three outcomes are possible: the upload-in-progress message, a message mapped from
            // ErrorType, or a general message when there is no response at all.
            string errorMessage;
            if (connectSyncToGuiOpenTemplateResponse != null)
            {
                // ErrorInformation is checked first because the response may carry only an
                // ErrorType.
                if (connectSyncToGuiOpenTemplateResponse.ErrorInformation != null && connectSyncToGuiOpenTemplateResponse.ErrorInformation.Code.Equals(UploadInProgressError))
                {
                    Log.LogInformation("myRoomXC | There is currently an upload in queue for this place, request cancelled.");
                    // The localised text is looked up by key through the I18N reader.
                    errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id36825);
                }
                else
                {
                    Log.LogError("myRoomXC | File path could not been retrieved from Connect Sync Service. Error type: {ErrorType}", connectSyncToGuiOpenTemplateResponse.ErrorType);
                    errorMessage = PlaceFirstUtilities.GetServiceErrorMessage(connectSyncToGuiOpenTemplateResponse.ErrorType);
                }
            }
            else
            {
                Log.LogInformation("myRoomXC | File path could not been retrieved from Connect Sync Service.");
                // A null response has no ErrorType to map, so a fixed localised message is used
                // instead.
                errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Id35798);
            }
            return errorMessage;
        }
    }
}
