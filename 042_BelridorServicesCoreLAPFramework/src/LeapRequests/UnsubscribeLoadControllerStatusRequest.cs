/*
 * Builds the unsubscribe request for a load controller's status; id 12 gives
 * /loadcontroller/12/status, the URL shape the status parser's pattern follows.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class UnsubscribeLoadControllerStatusRequest : LeapCommandRequest
    {
        public UnsubscribeLoadControllerStatusRequest(uint loadControllerId)
        {
            this.CommuniqueType = CommuniqueTypes.UnsubscribeRequest;
            this.Header = new LeapCommandRequestHeader
            {
                Url = string.Format("/loadcontroller/{0}/status", loadControllerId)
            };
        }
    }
}
