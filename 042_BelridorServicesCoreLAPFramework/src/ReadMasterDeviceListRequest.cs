/*
 * Builds a bodyless read of the project's master device list, with no filter or paging.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadMasterDeviceListRequest : LeapCommandRequest
    {
        public ReadMasterDeviceListRequest()
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/project/masterdevicelist"
            };
        }
    }
}
