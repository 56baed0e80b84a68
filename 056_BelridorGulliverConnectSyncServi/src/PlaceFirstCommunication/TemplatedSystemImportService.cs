/*
 * Reads one TemplatedSystemDTO, chosen by the SystemID in the request payload, from the package
 * path and returns it in an ExportedTemplate message. Returns null when the path is blank or the
 * read throws.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using System;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    [BelridorLogging]
    public class TemplatedSystemImportService : ITemplatedSystemImportService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        public PlaceFirstMessageDto GetTemplatedSystemInfo(PlaceFirstMessageDto importDto)
        {
            PlaceFirstMessageDto result = null;
            var requestId = importDto.ID;
            // If the payload is not an ImportTemplatedSystemDetailsRequestDto, the cast gives
            // null. The next line then throws outside the try block, so the caller sees that
            // exception.
            var importRequestDto = importDto.Payload as ImportTemplatedSystemDetailsRequestDto;
            var packagePath = importRequestDto.PackagePath;
            var systemId = importRequestDto.SystemID;
            
            try
            {
                if (!string.IsNullOrWhiteSpace(packagePath))
                {
                    // Unlike the area and place replies, this message does not copy the request ID
                    // into ID.
                    result = new PlaceFirstMessageDto
                    {
                        MessageType = PlaceFirstMessageTypeEnum.ExportedTemplate.ToString(),
                        Payload = LocalPackageDataService.GetEntityFromPackage<TemplatedSystemDTO>(packagePath, systemId)
                    };
                }
            }
            catch (Exception ex)
            {
                // Read failures are logged with the request ID, and null is returned.
                Log.LogError(ex, "Place Import | {RequestId} | Unable to import the templated system details", requestId);
            }
            
            return result;
        }
    }
}
