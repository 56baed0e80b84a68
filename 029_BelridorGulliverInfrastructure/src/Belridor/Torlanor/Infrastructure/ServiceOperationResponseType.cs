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
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        EndPointNotFound = 11,
        ExceptionOccurred = 12,
        GPCNFailure = 13,
        NoQuoteFoundOrItDoesNotBelongToYou = 14,
        NoRevisionsFound = 15,
        ProductNotFound = 16,
        WebsiteAccessFailure = 17,
        // members named by 047, written here; numbers not in the first commit
        ClientError = 18
    }
}
