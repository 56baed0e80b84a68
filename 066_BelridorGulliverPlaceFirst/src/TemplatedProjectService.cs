/*
 * Creates the cloud place for the currently loaded project and returns its id. It builds a place
 * DTO from the project's PlaceIntegrationDetails, logs it as JSON, sends it through the place API
 * and reads the id from the reply. Every failure, whether an exception or a reply without an id,
 * yields Guid.Empty, so callers must check for it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst.Services;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Services;
using System.Threading;

namespace Belridor.Gulliver.PlaceFirst
{
    [BelridorLogging]
    public static class TemplatedProjectService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Creates a place in MyRoomXC cloud and returns its id
        /// </summary>
        public async static Task<Guid> CreatePlace()
        {
            Guid placeId = Guid.Empty;
            try
            {
                // The DTO is built from the project fetched at call time, so it reflects the
                // project's current integration details.
                var placeDto = DataPreparationServiceForPlaces.GetPlaceDetails(Project.Fetch().PlaceIntegrationDetails,true);

                Log.LogInformation("Place-first | Templated Project | Sending request to create Place : {PlaceDtoRequest}", Newtonsoft.Json.JsonConvert.SerializeObject(placeDto));

                // CancellationToken.None means this request cannot be cancelled by the caller.
                var createPlaceResponse = await TelsaTraContainer.GetPlaceApiService().CreateNewPlaceAsync(placeDto, CancellationToken.None);

                // A reply without an id is logged nowhere and leaves placeId at Guid.Empty.
                if (createPlaceResponse.Dto.Id.HasValue)
                {
                    Log.LogInformation("Place-first | Templated Project | Created Place {PlaceName} with ID {PlaceId}", createPlaceResponse.Dto.Name, createPlaceResponse.Dto.Id);
                    placeId = createPlaceResponse.Dto.Id.Value;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; the method still returns Guid.Empty.
                Log.LogError(ex, "Place-first | Templated Project | An error occurred while creating new Place : {ExceptionMessage}", ex.Message);
            }

            return placeId;
        }
    }
}
