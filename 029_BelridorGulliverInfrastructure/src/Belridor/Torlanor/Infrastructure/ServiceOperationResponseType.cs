/*
 * Response kinds from a service operation; Success is 0, so an unset value reads as Success.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure
{
    [DataContract]
    public enum ServiceOperationResponseType
    {
        [EnumMember] Success,
        [EnumMember] Error,
        [EnumMember] Warning,
        [EnumMember] InvalidProduct,
        [EnumMember] ZeroQuantity,
        [EnumMember] OperationTimeout,
        [EnumMember] InternalServerError,
        [EnumMember] InvalidUser,
        [EnumMember] InvalidProjectId,
        [EnumMember] InvalidQuoteId,
        [EnumMember] UnAuthorized,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        [EnumMember] EndPointNotFound = 11,
        [EnumMember] ExceptionOccurred = 12,
        [EnumMember] GPCNFailure = 13,
        [EnumMember] NoQuoteFoundOrItDoesNotBelongToYou = 14,
        [EnumMember] NoRevisionsFound = 15,
        [EnumMember] ProductNotFound = 16,
        [EnumMember] WebsiteAccessFailure = 17,
        // members named by 047, written here; numbers not in the first commit
        [EnumMember] ClientError = 18
    }
}
