/*
 * Builds subscribe and unsubscribe requests for operation status in two forms, one at
 * /v2/operation/status and one at /operation/status. Each pair shares its URL and differs only in
 * communique type, and none of them carries a body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class SubscribeOperationStatusRequestWithV2 : LeapCommandRequest
    {
        public SubscribeOperationStatusRequestWithV2()
        {
            CommuniqueType = "SubscribeRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/v2/operation/status",
            };
        }
    }

    public class UnsubscribeOperationStatusRequestWithV2 : LeapCommandRequest
    {
        public UnsubscribeOperationStatusRequestWithV2()
        {
            CommuniqueType = "UnsubscribeRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/v2/operation/status",
            };
        }
    }

    /// <summary>
    /// Matches the V2 pair, but uses the path without the version prefix, so a subscription made
    /// here is ended by UnsubscribeOperationStatusRequest.
    /// </summary>
    public class SubscribeOperationStatusRequest : LeapCommandRequest
    {
        public SubscribeOperationStatusRequest()
        {
            CommuniqueType = "SubscribeRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/operation/status",
            };
        }
    }

    public class UnsubscribeOperationStatusRequest : LeapCommandRequest
    {
        public UnsubscribeOperationStatusRequest()
        {
            CommuniqueType = "UnsubscribeRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/operation/status",
            };
        }
    }
}
