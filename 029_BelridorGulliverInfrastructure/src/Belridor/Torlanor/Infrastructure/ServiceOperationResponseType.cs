/*
 * Response kinds from a service operation; Success is 0, so an unset value reads as Success.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure
{
    [DataContract]
    public enum ServiceOperationResponseType
    {
        Success,
        Error,
        Warning,
        InvalidProduct,
        ZeroQuantity,
        OperationTimeout,
        InternalServerError,
        InvalidUser,
        InvalidProjectId,
        InvalidQuoteId,
        UnAuthorized,
    }
}
