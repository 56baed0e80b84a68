/*
 * Sends one analytics event as an HTTP POST to the configured analytics URL, with the base class's
 * request headers. The call runs through the token refresher, so the request can be retried after
 * the access token is refreshed.
 */
using System.Threading;
using Belridor.AppMonitorServices.DataObjects;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using System.Threading.Tasks;

namespace Belridor.AppMonitorServices
{
    public class BelridorAnalyticsService : APIServiceBase, IBelridorAnalyticsService
    {
        /// <summary>
        /// Protected, so only AllConstructorFinder, which also returns non-public constructors,
        /// lets the container create this type.
        /// </summary>
        protected BelridorAnalyticsService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(
            restClient, tokenRefresher)
        {
        }

        public async Task<SendEventResponse> SendEvent(AnalyticEventData eventData)
        {
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                    restClient.PostAsync<AnalyticEventData, SendEventResponse>(ApiConstants.BelridorAnalyticServiceUrl,
                        eventData, GetRequestHeaders(),CancellationToken.None));
        }
    }
}
