/*
 * Starts a server-side design-option request and later polls its status on the place API.
 * CreateNewDesignOptionRequestAsync POSTs the compressed design option and gets back a
 * DesignOptionRequestStatusDto, which presumably carries the ID that GetDesignOptionRequestAsync
 * needs. Both calls go through tokenRefresher.RefreshTokenHelperAsync, and the read checks its ID
 * locally before any network call. Unlike the neighbouring services, this class writes no log
 * entries.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Microsoft.Extensions.Logging;
# pragma warning disable CA1310
namespace Belridor.Gulliver.TelsaTra
{
    internal class DesignOptionRequestApiService : APIServiceBase, IDesignOptionRequestApiService
    {
        #region Constants

        /// <summary>
        /// Collection path used to start a request. It takes no placeholders, so the whole input
        /// travels in the body.
        /// </summary>
        internal const string RelativePathForCreatingDesignOptionRequest = "/option/request";

        /// <summary>
        /// Status path, with the request ID as a string inserted into the placeholder. This class
        /// applies no URL encoding of its own.
        /// </summary>
        internal const string RelativePathForFetchingDesignOptionRequest = "/option/request/{0}";

        #endregion Constants

        #region Constructors

        internal DesignOptionRequestApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
           : base(restClient, tokenRefresher)
        {

        }

        #endregion

        #region IDesignOptionRequestApiService Implementation

        /// <inheritdoc/>
        public async Task<DesignOptionRequestStatusDto> CreateNewDesignOptionRequestAsync(DesignOptionDto designOptionDto, CancellationToken cancellationToken)
        {
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                // The body is the design option itself, but the reply is only a status object, not
                // the created option.
                return restClient.PostCompressedAsync<DesignOptionDto, DesignOptionRequestStatusDto>(ApiConstants.PlaceApiBaseUrl + RelativePathForCreatingDesignOptionRequest, designOptionDto, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc/>
        public async Task<DesignOptionRequestStatusDto> GetDesignOptionRequestAsync(string requestId, CancellationToken cancellationToken)
        {
            // The ID is checked before the request, so a blank ID fails at once with
            // ArgumentException and never reaches the server or the token refresher.
            ValidateRequestId(requestId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.GetAsync<DesignOptionRequestStatusDto>(ApiConstants.PlaceApiBaseUrl + RelativePathForFetchingDesignOptionRequest.Format(requestId), GetRequestHeaders(), cancellationToken);
            });
        }

        #endregion IDesignOptionRequestApiService Implementation

        #region Validations

        private void ValidateRequestId(string requestId)
        {
            // IsNullOrWhiteSpace rejects null, "" and whitespace-only values such as "  ". Any
            // other string, however malformed, is passed on.
            if (string.IsNullOrWhiteSpace(requestId))
            {
                throw new ArgumentException("requestId can't be null or empty.");
            }
        }

        #endregion Validations
    }
}
