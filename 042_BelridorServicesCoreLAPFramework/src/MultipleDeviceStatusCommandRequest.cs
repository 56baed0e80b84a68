/*
 * Builds a bodyless read of expanded status for every device in the project's master device list.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class MultipleDeviceStatusCommandRequest : LeapCommandRequest
    {
        public MultipleDeviceStatusCommandRequest()
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/project/masterdevicelist/device/status/expanded"
            };
        }
    }
}
