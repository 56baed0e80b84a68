/*
 * Fetches an anonymized reference for the signed-in user from the preference manager service.
 * GetUserReferenceAsync targets ApiConstants.PreferenceManagerApiBaseUrl instead of the backend
 * cloud URL and, through the token helper, sends only an x-auth-token header built from the
 * current SecurityToken.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CommonServices.TokenRefresher;

namespace Belridor.Gulliver.TelsaTra
{
    public class PreferenceManagerApiService : APIServiceBase, IPreferenceManagerApiService
    {
        internal const string RelativePathForUserReference = "/preferences/user/anonymize";

        internal PreferenceManagerApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {

        }

        public async Task<AnonymizeUserDto> GetUserReferenceAsync(CancellationToken cancellationToken)
        {
            return await this.tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return this.restClient.GetAsync<AnonymizeUserDto>(ApiConstants.PreferenceManagerApiBaseUrl + RelativePathForUserReference, this.GetAuthTokenHeader(), cancellationToken);
            });
        }

        /// <summary>
        /// The new modifier hides the base class member of the same name, so the call in
        /// GetUserReferenceAsync uses this x-auth-token header, while code calling through an
        /// APIServiceBase reference gets the base version.
        /// </summary>
        protected new IDictionary<string, string> GetAuthTokenHeader()
        {
            return new Dictionary<string, string>
            {
                { "x-auth-token", AuthorizationTokenHelper.FormatBearerToken(this.SecurityToken) }
            };
        }
    }
}
