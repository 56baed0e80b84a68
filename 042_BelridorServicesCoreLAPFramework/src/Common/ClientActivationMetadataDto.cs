/*
 * Groups a correlation id, a user principal and a timestamp string into one value. The required
 * init properties force all three to be set in the object initializer and block any change
 * afterwards. The timestamp is kept as a string and is not parsed.
 */
using System;

namespace Belridor.Services.Core.LAPFramework.Common
{
    /// <summary>
    /// Represents the client correlation id, unverified user principle and timestamp for a request.
    /// </summary>
    public class ClientActivationMetadataDto
    {
        public required Guid CorrelationID { get; init; }
        public required string UnverifiedUserPrincipal { get; init; }
        public required string UnverifiedTimestamp { get; init; }
    }
}
