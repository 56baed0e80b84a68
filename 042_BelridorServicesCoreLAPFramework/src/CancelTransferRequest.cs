/*
 * Cancels a transfer by sending a delete request to the transfer href itself, with no body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class CancelTransferRequest : LeapCommandRequest
    {
        public CancelTransferRequest(string transferHref)
        {
            CommuniqueType = LeapCommuniqueType.DeleteRequest.ToString();
            Header = new LeapCommandRequestHeader()
            {
                Url = transferHref
            };
        }
    }
}
