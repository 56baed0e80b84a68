/*
 * Answers the desktop application's template queries by reading template records from the local
 * project package named in the request payload. Each method unwraps the payload and loads one or
 * all TemplateResponseDto records through LocalPackageDataService. It trims each record's
 * ProjectDatabaseArtifact down to its Id and wraps the result in a reply that reuses the request
 * ID and sets its own message type. A blank package path, or any failure while reading, gives null
 * instead of a reply.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    [BelridorLogging]
    public class TemplateImportService : ITemplateImportService
    {
        /// <summary>
        /// Fetched from the shared BelridorLogging holder on every access rather than stored in the
        /// instance.
        /// </summary>
        private static ILogger<TemplateImportService> Log => BelridorLogging<TemplateImportService>.Log;

        /// <summary>
        /// Method to get the templates information from the package
        /// </summary>
        /// <param name="importDto"></param>
        /// <returns></returns>
        public PlaceFirstMessageDto GetTemplatesInfo(PlaceFirstMessageDto importDto)
        {
            PlaceFirstMessageDto placeFirstMessageDtoResponse = null;
            var requestId = importDto.ID;
            // The ID read and the cast sit outside the try block, so a null request or a payload
            // of another type throws to the caller instead of returning null.
            var packagePath = ((ImportPlaceChildDetailsRequestDto)importDto.Payload).PackagePath;
            try
            {
                if (!string.IsNullOrWhiteSpace(packagePath))
                {
                    LocalPackageItemsPayload<List<TemplateResponseDto>> templateResponseDtos = LocalPackageDataService.GetAllEntityFromPackage<TemplateResponseDto>(packagePath);
                    // Each artifact is replaced by a new one that carries only its Id, so the
                    // artifact's other fields never reach the reply. A record with no artifact
                    // throws here, and then the whole call returns null.
                    templateResponseDtos.Items.ForEach(x => x.ProjectDatabaseArtifact = new TemplateProjectDatabaseArtifactResponseDto { Id = x.ProjectDatabaseArtifact.Id });
                    placeFirstMessageDtoResponse = new PlaceFirstMessageDto { ID = requestId, MessageType = PlaceFirstMessageTypeEnum.GetTemplatesInfo.ToString(), Payload = templateResponseDtos };
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Place Import | {RequestId} | Unable to import the templates details", requestId);
            }
            return placeFirstMessageDtoResponse;
        }

        /// <summary>
        /// Method to get the template information from the package
        /// </summary>
        /// <param name="importDto"></param>
        /// <returns></returns>
        public PlaceFirstMessageDto GetTemplateInfo(PlaceFirstMessageDto importDto)
        {
            PlaceFirstMessageDto placeFirstMessageDtoResponse = null;
            var requestId = importDto.ID;
            var requestDto = (ImportTemplateDetailsRequestDto)importDto.Payload;
            var packagePath = requestDto.PackagePath;
            var templateId = requestDto.TemplateID;
            // The package record whose Id column equals TemplateID is fetched.
            var lookupColumn = "Id";
            try
            {
                if (!string.IsNullOrWhiteSpace(packagePath))
                {
                    var templateResponseDto = LocalPackageDataService.GetEntityFromPackage<TemplateResponseDto>(packagePath, templateId, lookupColumn);
                    // Same trimming as for the list. A missing artifact, or a lookup that returns
                    // nothing, throws and the caller gets null.
                    templateResponseDto.ProjectDatabaseArtifact = new TemplateProjectDatabaseArtifactResponseDto { Id = templateResponseDto.ProjectDatabaseArtifact.Id };
                    placeFirstMessageDtoResponse = new PlaceFirstMessageDto { ID = requestId, MessageType = PlaceFirstMessageTypeEnum.GetTemplateInfo.ToString(), Payload = templateResponseDto };
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Place Import | {RequestId} | Unable to import the template details", requestId);
            }
            return placeFirstMessageDtoResponse;
        }
    }
}
