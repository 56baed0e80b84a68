/*
 * Reports the outcome of a deployment session for one logical system to the system deploy API,
 * either as the errors it hit or as the artifact it produced. Both calls post a body to a path
 * keyed by place, session and system. Both go through the token refresher and hand the HTTP
 * response back to the caller.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public class BulkTransferApiService : APIServiceBase, IBulkTransferApiService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Placeholders in order: place id, session id, logical system id. The session id is passed
        /// as a string, not a Guid. The artifact path differs only in its last segment.
        /// </summary>
        public const string RelativePathForUpdateTransferSessionError = "/place/{0}/session/{1}/system/{2}/error";
        public const string RelativePathForUpdateTransferSessionArtifact = "/place/{0}/session/{1}/system/{2}/artifact";

        internal BulkTransferApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        public async Task<HttpResponseMessage> ReportTransferErrors(SystemSessionError<ISystemSessionError> bulkTransferErroDto, Guid placeId, string sessionId, Guid logicalSystemId, CancellationToken cancellationToken)
        {
            Log.LogInformation("Deploy-API | Updating error for session {SessionId} and system {LogicalSystemId}", sessionId, logicalSystemId);

            // The HttpResponseMessage comes back unread, so checking its status is left to the
            // caller.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PostAsync<SystemSessionError<ISystemSessionError>, HttpResponseMessage>(
                    ApiConstants.SystemDeployApiBaseUrl + UtilityFuntions.Format(RelativePathForUpdateTransferSessionError, placeId, sessionId, logicalSystemId),
                    bulkTransferErroDto,
                    GetRequestHeaders(), cancellationToken));
        }

        public async Task<HttpResponseMessage> UpdateSession(UpdateTransferSystemSessionArtifactDto updateTransferSystemSessionArtifactDto, Guid placeId, string sessionId, Guid logicalSystemId, CancellationToken cancellationToken)
        {
            // The whole DTO is serialized to JSON for this log message once per call, before the
            // request is sent.
            Log.LogInformation("Deploy-API | Updating system session with information about the generated processor database for session {SessionId} and system {LogicalSystemId} and data {UpdateTransferSystemSessionArtifactDto}", sessionId, logicalSystemId, JsonConvert.SerializeObject(updateTransferSystemSessionArtifactDto));

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PostAsync<UpdateTransferSystemSessionArtifactDto, HttpResponseMessage>(
                        ApiConstants.SystemDeployApiBaseUrl + UtilityFuntions.Format(RelativePathForUpdateTransferSessionArtifact, placeId, sessionId, logicalSystemId),
                        updateTransferSystemSessionArtifactDto,
                        GetRequestHeaders(), cancellationToken));
        }
    }
}
