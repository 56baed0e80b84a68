/*
 * Answers an import request by reading every AreaSummaryDTO from the package path in its payload
 * and wrapping them in an AvailableAreaSummaryList message that carries the request's ID. Returns
 * null when the path is blank or the read throws.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using System;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    [BelridorLogging]
    public class AreaImportService : IAreaImportService
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        public PlaceFirstMessageDto GetAreaInfo(PlaceFirstMessageDto importAreaRequestDto)
        {
            PlaceFirstMessageDto result = null;
            var requestId = importAreaRequestDto.ID;
            // The as cast gives null for any other payload type. The next line then throws a
            // NullReferenceException outside the try block, so that error reaches the caller.
            var importAreaDto = importAreaRequestDto.Payload as ImportPackageDetailsRequestDto;
            var packagePath = importAreaDto.PackagePath;

            try
            {
                // A null, empty or whitespace path skips the read and returns null.
                if (!string.IsNullOrWhiteSpace(packagePath))
                {
                    result = new PlaceFirstMessageDto
                    {
                        ID = requestId,
                        MessageType = PlaceFirstMessageTypeEnum.AvailableAreaSummaryList.ToString(),
                        Payload = LocalPackageDataService.GetAllEntityFromPackage<AreaSummaryDTO>(packagePath)
                    };
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the caller gets null.
                Log.LogError(ex, "Place Import | {RequestId} | Unable to import the area details", requestId);
            }

            return result;
        }
    }
}
