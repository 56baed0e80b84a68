/*
 * Builds a bodyless read of the devices URL filtered by a single serial number, which is inserted
 * as given without quotes.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadDeviceDefinitionRequest : LeapCommandRequest
    {
        public ReadDeviceDefinitionRequest(string serialNumber)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"{ListOfFirmwareUpgradeProtocolUrls.DevicesUrl}?where=SerialNumber:{serialNumber}"
            };
        }
    }
}
