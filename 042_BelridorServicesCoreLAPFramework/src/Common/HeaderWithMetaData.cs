/*
 * Wraps an existing request header with activation metadata. The internal constructor copies the
 * header's five fields from a Header. It then reads the correlation ID, user principal and
 * timestamp from a ClientActivationMetadataDto.
 */
using Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework;

namespace Belridor.Services.Core.LAPFramework.Common;
using Header = Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework.Header;

public class HeaderWithMetaData : Header, IHeaderMetaData
{
    public string CorrelationID { get; init; }

    public UnverifiedMetadata UnverifiedMetadata { get; init; }

    internal HeaderWithMetaData(Header header, ClientActivationMetadataDto clientActivationMetadata) : base(
        header.StatusCode, header.RequestType, header.ClientTag, header.Url, header.ContentType)
    {
        // The correlation Guid is kept in its default string form.
        CorrelationID = clientActivationMetadata.CorrelationID.ToString();
        UnverifiedMetadata = new UnverifiedMetadata()
        {
            UnverifiedUserPrincipal = clientActivationMetadata.UnverifiedUserPrincipal,
            UnverifiedTimestamp = clientActivationMetadata.UnverifiedTimestamp
        };
    }
}
