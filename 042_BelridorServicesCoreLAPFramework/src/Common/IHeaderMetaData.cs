/*
 * Holds the correlation ID and the unverified user and timestamp that a request header carries.
 */
namespace Belridor.Services.Core.LAPFramework.Common;

public interface IHeaderMetaData
{
    public string CorrelationID { get; init; }

    public UnverifiedMetadata UnverifiedMetadata { get; init; }
}
