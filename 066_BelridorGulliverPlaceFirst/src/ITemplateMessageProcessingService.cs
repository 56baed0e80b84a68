/*
 * Contract for template work driven by GUI request messages. It covers creating a template project
 * on disk, creating and opening connected templates, listing skeleton templates as text, and
 * downloading a template from the cloud.
 */
using System;

using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.PlaceFirst
{
    public interface ITemplateMessageProcessingService
    {
        /// <summary>
        /// Create the template project in specified path
        /// </summary>
        /// <param name="newTemplateName"></param>
        /// <param name="sourceTemplatePath"></param>
        /// <param name="placeId"></param>
        void CreateTemplateProject(string newTemplateName, string sourceTemplatePath, Guid? placeId, bool isConnectedTemplate);

        /// <summary>
        /// Takes the whole request message, whereas CreateTemplateProject takes its inputs as
        /// separate arguments.
        /// </summary>
        void CreateConnectedTemplate(PlaceFirstMessageDto createTemplateRequestDto);

        void OpenConnectedTemplate(PlaceFirstMessageDto openTemplateRequestDto);

        /// <summary>
        /// Get the skeleton templates supported by the Gulliver
        /// </summary>
        /// <param name="requestDto"></param>
        /// <returns></returns>
        string GetSkeletonTemplates(PlaceFirstMessageDto requestDto);

        /// <summary>
        /// Download template from Cloud to the specified path
        /// </summary>
        /// <param name="guiToConnectSyncRequestDto"></param>
        /// <returns></returns>
        ConnectSyncToGuiOpenTemplateResponse DownloadTemplate(PlaceFirstMessageDto guiToConnectSyncRequestDto);
    }
}
