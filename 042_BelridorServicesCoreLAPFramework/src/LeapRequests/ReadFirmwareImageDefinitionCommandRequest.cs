/*
 * Builds a read request with no body whose URL is exactly the firmware href passed in, unchanged.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class ReadFirmwareImageDefinitionCommandRequest : LeapCommandRequest
    {
        public ReadFirmwareImageDefinitionCommandRequest(string firmwareHref)
        {
            this.CommuniqueType = CommuniqueTypes.ReadRequest;
            this.Header = new LeapCommandRequestHeader
            {
                Url = firmwareHref
            };
        }
    }
}
