/*
 * Creates, reads, replaces and lists design options on the place API. Each method logs the ID it
 * is working on, builds an absolute URL from ApiConstants.PlaceApiBaseUrl plus one of the relative
 * templates, and sends the request inside a delegate passed to
 * tokenRefresher.RefreshTokenHelperAsync. Create and update send the whole DesignOptionDto through
 * the compressed POST and PUT helpers and return the DTO the server sends back. Reads and the
 * per-place listing are plain GETs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
# pragma warning disable CA1310
namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    internal class DesignOptionApiService : APIServiceBase, IDesignOptionApiService
    {
        #region Constants

        /// <summary>
        /// Collection path for POSTing a new design option. The new option's place travels inside
        /// the DTO body, not in this path.
        /// </summary>
        internal const string RelativePathForCreatingDesignOption = "/option";

        /// <summary>
        /// Item path for a single design option. GetDesignOptionAsync uses it for reads and
        /// UpdateDesignOptionAsync uses it for replacement, with the option's Guid filled into the
        /// placeholder.
        /// </summary>
        internal const string RelativePathForFetchingDesignOption = "/option/{0}";

        /// <summary>
        /// Filters the collection by place through a query string. For a place Guid g the request
        /// goes to PlaceApiBaseUrl + "/option?place=" + g.
        /// </summary>
        internal const string RelativePathForFetchingAllDesignOptionsOfAPlace = "/option?place={0}";

        #endregion Constants


        /// <summary>
        /// Both dependencies go straight to APIServiceBase, and this class keeps no state of its
        /// own.
        /// </summary>
        internal DesignOptionApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
           : base(restClient, tokenRefresher)
        {

        }

        #region IDesignOptionApiService Implementation

        /// <inheritdoc/>
        public async Task<DesignOptionDto> CreateNewDesignOptionAsync(DesignOptionDto designOptionDto, CancellationToken cancellationToken)
        {
            // designOptionDto is dereferenced for logging, so a null DTO throws here before any
            // request is made.
            Log.LogInformation(message: "DTDT-API | Creating New DesignOption for place: {Place}", args: designOptionDto.Place);

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.PostCompressedAsync<DesignOptionDto, DesignOptionDto>(ApiConstants.PlaceApiBaseUrl + RelativePathForCreatingDesignOption.Format(designOptionDto.Place), designOptionDto, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<DesignOptionDto> GetDesignOptionAsync(Guid designOptionId, CancellationToken cancellationToken)
        {
            Log.LogInformation(message: "DTDT-API | Getting DesignOption with design option id: {DesignOptionId}", args: designOptionId);

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.GetAsync<DesignOptionDto>(ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingDesignOption.Format(designOptionId), GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<DesignOptionDto> UpdateDesignOptionAsync(DesignOptionDto designOptionDto, CancellationToken cancellationToken)
        {
            Log.LogInformation(message: "DTDT-API | Updating DesignOption with design option id: {DesignOptionId}", args: designOptionDto.Id);

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                // The update is a full replacement with PUT, not a partial patch. The target URL
                // comes from designOptionDto.Id, so the DTO must carry the ID of an existing
                // option.
                return restClient.PutCompressedAsync<DesignOptionDto, DesignOptionDto>(ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingDesignOption.Format(designOptionDto.Id), designOptionDto, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<DesignOptionDto>> GetAllDesignOptionsOfPlace(Guid placeId, CancellationToken cancellationToken)
        {
            Log.LogInformation(message: "DTDT-API | Getting all design options for place id: {PlaceId}", args: placeId);

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                // The response is read as a sequence. How an unknown place or a place with no
                // options is returned is decided by the server and the REST client, not by this
                // method.
                return restClient.GetAsync<IEnumerable<DesignOptionDto>>(ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingAllDesignOptionsOfAPlace.Format(placeId), GetRequestHeaders(), cancellationToken);
            });
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Logger for v1 service.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<DesignOptionApiService> Log
        {
            get
            {
                return BelridorLogging<DesignOptionApiService>.Log;
            }
        }

        #endregion
    }
}
