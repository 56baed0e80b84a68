/*
 * Builds new activation metadata for logging processor requests: a random correlation Guid, the
 * current user's reference and the current UTC time.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Services.Core.LAPFramework.Common.Helper
{
    internal static class ActivationMetadataHelper
    {
        internal static ClientActivationMetadataDto GetActivationMetaDataForProcessorLogging()
        {
            // Each call makes a new Guid, so each call gets its own correlation ID. The timestamp
            // has whole-second precision and ends in a literal Z.
            return new ClientActivationMetadataDto()
            {
                CorrelationID = Guid.NewGuid(),
                UnverifiedUserPrincipal = UserManager.Instance.GetCurrentUser().UserRef,
                UnverifiedTimestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")
            };
        }
    }
}
