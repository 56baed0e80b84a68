/*
 * Creates, reads, updates, patches and lists places on the place API, and ties creation and
 * reading to the share service. A created place is turned into a ShareableDto through
 * Sharer.GeneratePermanentAdminShareableDTO. A read first makes sure the claim code has a
 * passcode, generating one through the same sharer if needed, and then calls Sharer.ClaimDTO with
 * a delegate that fetches the place. Updates, patches and listings are plain REST calls wrapped in
 * tokenRefresher.RefreshTokenHelperAsync and return the raw DTOs. GenerateHref gives the place's
 * URL relative to the DTDTApiBaseUrl connection string, and the share service uses it to identify
 * the place.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
# pragma warning disable CA1310
namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    internal class PlaceApiService : APIServiceBase, IPlaceApiService
    {
        #region Constants

        internal const string RelativePathForCreatingPlace = "/place";

        /// <summary>
        /// Same path as RelativePathForCreatingPlace. A GET on it lists places and a POST on it
        /// creates one.
        /// </summary>
        internal const string RelativePathForFetchingAllPlaces = "/place";

        /// <summary>
        /// Paged listing. The caller's continuation token goes into the query string URL-encoded.
        /// </summary>
        internal const string RelativePathForFetchingPlacesWithPagination = "/place/filter?continuation_token={0}";

        internal const string RelativePathToOperateOnAPlace = "/place/{0}";

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// Used only when passing work to Sharer: when creating places and when generating or
        /// claiming access codes.
        /// </summary>
        protected readonly IShareApiService shareService;

        #endregion Private Fields

        #region Constructors

        internal PlaceApiService(IRestClientProvider restClient, IShareApiService shareService, ITokenRefresher tokenRefresher)
           : base(restClient, tokenRefresher)
        {
            this.shareService = shareService;
        }


        #endregion

        #region IPlaceApiService Implementation

        /// <inheritdoc/>
        public async Task<ShareableDto<PlaceDto>> CreateNewPlaceAsync(PlaceDto placeDto, CancellationToken cancellationToken)
        {
            Log.LogInformation(message: "DTDT-API | Creating new place {PlaceName}", args: placeDto.Name);

            // The place is first created through POST. The DTO the server returns, not the input,
            // is then wrapped as a permanent admin shareable.
            return await Sharer.GeneratePermanentAdminShareableDTO(
                await tokenRefresher.RefreshTokenHelperAsync(() =>
                {
                    return restClient.PostAsync<PlaceDto, PlaceDto>(ApiConstants.PlaceApiBaseUrl + RelativePathForCreatingPlace, placeDto, GetRequestHeaders(), cancellationToken);
                }),
                shareService, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<ShareableDto<PlaceDto>> GetPlaceAsync(Guid placeId, ShareClaimCodeDTO? claimCode, CancellationToken cancellationToken)
        {
            Log.LogInformation(message: "DTDT-API | Getting place with place Id: {PlaceId}", args: placeId);

            // The empty Guid is rejected after the log line but before any share or REST call.
            if (placeId == Guid.Empty)
            {
                throw new ArgumentException("PlaceId can't be empty.");
            }

            // This can fill in code.Passcode on the caller's own object, so callers see the
            // generated passcode afterwards.
            ShareClaimCodeDTO code = await GenerateAccessCode(placeId, claimCode ?? default, cancellationToken);

            return await Sharer.ClaimDTO(code, shareService, cancellationToken, () =>
            {
                Log.LogInformation("Reading place with ID '{PlaceId}'", placeId);
                return tokenRefresher.RefreshTokenHelperAsync(() =>
                {
                    return restClient.GetAsync<PlaceDto>(ApiConstants.PlaceApiBaseUrl + RelativePathToOperateOnAPlace.Format(placeId), GetRequestHeaders(), cancellationToken);
                });
            });
        }

        /// <inheritdoc/>
        public async Task<PlaceDto> UpdatePlaceAsync(PlaceDto placeDto, CancellationToken cancellationToken)
        {
            Log.LogInformation(message: "DTDT-API | Updating place with place Id: {PlaceId}", args: placeDto.Id);

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.PutAsync<PlaceDto, PlaceDto>(ApiConstants.PlaceApiBaseUrl + RelativePathToOperateOnAPlace.Format(placeDto.Id), placeDto, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<PlaceDto>> GetAllPlacesAsync(CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting all places.");

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.GetAsync<List<PlaceDto>>(ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingAllPlaces, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<PagedDTO<PlaceDto>> GetPlacesWithPaginationAsync(string continuationToken, CancellationToken cancellationToken)
        {
            Log.LogInformation("DTDT-API | Getting places with pagination.");

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.GetAsync<PagedDTO<PlaceDto>>(ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingPlacesWithPagination.Format(System.Net.WebUtility.UrlEncode(continuationToken)), GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<PlaceDto> PatchPlace(Guid placeId, object patchPlace, CancellationToken cancellationToken)
        {
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.MergePatchAsync<object, PlaceDto>(ApiConstants.PlaceApiBaseUrl + RelativePathToOperateOnAPlace.Format(placeId), patchPlace, GetRequestHeaders(), cancellationToken);
            });
        }

        #endregion IPlaceApiService Implementation

        #region Private Methods

        private async Task<ShareClaimCodeDTO> GenerateAccessCode(Guid placeId, ShareClaimCodeDTO code, CancellationToken cancellationToken)
        {
            // A passcode is generated only when the given one is null or empty.
            if (string.IsNullOrEmpty(code.Passcode))
            {
                try
                {
                    var placeHREF = GenerateHref(placeId);

                    // A stub PlaceDto with only Href set is enough for the sharer here, because
                    // the place is identified by its relative URL and not fetched.
                    var dto = await Sharer.GeneratePermanentAdminShareableDTO(new PlaceDto { Href = placeHREF }, shareService, cancellationToken);

                    code.Passcode = dto.PassCode.Passcode;
                }
                catch (Exception ex)
                {
                    Log.LogError(ex!, "Exception occurred while generating access code for place {PlaceId}", placeId);
                }
            }
            return code;
        }

        #endregion

        /// <summary>
        /// Strips the connection-string base plus "/" from the full place URL. With base B and full
        /// URL B/x/place/{id}, the result is x/place/{id}.
        /// </summary>
        internal static string GenerateHref(Guid placeId)
        {
            var url = ApiConstants.PlaceApiBaseUrl + RelativePathToOperateOnAPlace.Format(placeId);
            // Replace removes every occurrence of the prefix, not only a leading one. If the
            // prefix is not found, the full URL is returned unchanged.
            return url.Replace(BelridorServiceConnectionUrlProvider.GetConnectionString("DTDTApiBaseUrl") + "/", "");
        }

        #region Private Properties

        /// <summary>
        /// Logger for v1 service.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<PlaceApiService> Log
        {
            get
            {
                return BelridorLogging<PlaceApiService>.Log;
            }
        }

        #endregion
    }
}
