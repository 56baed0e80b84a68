/*
 * Fetches customer messages for the configured product from the notifications API. The POST
 * request is sent through the token refresher with an authorization header and a body holding the
 * request time and the product's application name. Each returned message ID gets a "FAD-" prefix.
 * Any failure is logged and yields an empty list.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// Request body for the customer-message POST. A field is null when GetRequestBody is told to
    /// leave it out.
    /// </summary>
    public struct FadRequestDto
    {
        public string? RequestDate { get; set; }
        public string? ReleaseNumber { get; set; }
        public string? ApplicationName { get; set; }
    }

    [BelridorLogging]
    public class FadNotificationService : APIServiceBase, IFetchNotificationService
    {
        private const string fetchNotificationsEndpoint = "GetCustomerMessages";

        public FadNotificationService(IRestClientProvider restClient, ITokenRefresher tokenRefresher) : base(restClient, tokenRefresher)
        {
        }

        private static ILogger<FadNotificationService> Log => BelridorLogging<FadNotificationService>.Log;

        /// <inheritdoc />
        public async Task<IList<NotificationUIData>> GetNotificationsAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Headers and body are built inside the lambda, so each call the refresher makes
                // reads SecurityToken at that moment.
                var response = await tokenRefresher.RefreshTokenHelperAsync(() =>
                {
                    return restClient.PostAsync<FadRequestDto, List<NotificationUIData>>(ApiConstants.NotificationsApiBaseUrl + fetchNotificationsEndpoint, GetRequestBody(), GetRequestHeaders(), cancellationToken);
                });

                // A null response throws here and is caught below, so the method returns an empty
                // list.
                foreach (var item in response)
                {
                    // Example: a returned ID of "123" becomes "FAD-123".
                    item.MessageId = "FAD-" + item.MessageId;
                }

                return response;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while retrieving the notifications from FAD API");
                return new List<NotificationUIData>();
            }
        }
        /// <inheritdoc />
        protected override IDictionary<string, string> GetRequestHeaders()
        {
            // Throwing here makes GetNotificationsAsync log the error and return an empty list.
            if (SecurityToken is null)
            {
                throw new InvalidOperationException("Security Token cannot be null");
            }

            return new Dictionary<string, string>
            {
                { "Authorization", SecurityToken },
            };
        }

        protected FadRequestDto GetRequestBody(bool useCurrentDateTime = true, bool useVersionNumber = false)
        {
            FadRequestDto requestDto = default;
            // Local time without an offset or fractional seconds, in year-month-day T
            // hour:minute:second form with a 24-hour clock.
            requestDto.RequestDate = useCurrentDateTime ? DateTime.Now.ToString("yyyy\'-\'MM\'-\'dd\'T\'HH\':\'mm\':\'ss") : null;
            // Defaults to false, so the fetch sends no release number.
            requestDto.ReleaseNumber = useVersionNumber ? GulliverCoreConfiguration.Instance.GetEntryAssembly().GetName().Version?.ToString() : null;

            // Maps the configured product type to the application name the service expects. Any
            // type not listed falls back to "LD".
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.LiteDimmerPlus:
                    requestDto.ApplicationName = "LD+";
                    break;
                case ProductType.LiteDimmer:
                    requestDto.ApplicationName = "Athena";
                    break;
                case ProductType.HomeWorksQSX:
                    requestDto.ApplicationName = "HWQSX";
                    break;
                case ProductType.RadioRA2:
                    requestDto.ApplicationName = "RA3";
                    break;
                case ProductType.MyRoomXC:
                    requestDto.ApplicationName = "myRoomXC";
                    break;
                default:
                    requestDto.ApplicationName = "LD";
                    break;
            }
            return requestDto;
        }
    }
}
