/*
 * Models the reply that carries the master device list under Body.MasterDeviceList.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadMasterDeviceListResponse : LeapCommandResponse
    {
        public ReadMasterDeviceListResponseBody Body { get; set; }
    }

    public class ReadMasterDeviceListResponseBody
    {
        public MasterDeviceList MasterDeviceList { get; set; }
    }
}
