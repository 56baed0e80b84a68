/*
 * Builds a read request with no body whose URL is the BACnet settings href passed in, unchanged; a
 * null href leaves the header URL null.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests.BACnetNetworkRequest
{
    /// <summary>
    /// Request to read the href for the Proc NetworkInstance.
    /// </summary>
    public class ProcNetworkInstanceRequest : LeapCommandRequest
    {
        public ProcNetworkInstanceRequest(string bacNetSettingsHref)
        {
            CommuniqueType = CommuniqueTypes.ReadRequest;
            Header = new LeapCommandRequestHeader
            {
                Url = bacNetSettingsHref
            };
        }
    }
}
