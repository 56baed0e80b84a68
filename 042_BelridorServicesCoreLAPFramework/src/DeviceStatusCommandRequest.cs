/*
 * Offers two constructors that build different requests. The list form reads status for several
 * devices through a where filter. The single-id form sends a Ping command to one device's command
 * processor.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Services.Core.LAPFramework
{

    public class DeviceStatusCommandRequest : LeapCommandRequest
    {
        public DeviceStatusCommandRequest(IEnumerable<string> deviceHrefs)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/status?where=Device.href:{string.Join("|", deviceHrefs.Select(str => $"\"{str}\"").ToList())}"
            };
        }

        public DeviceStatusCommandRequest(string deviceId)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/device/{deviceId}/commandprocessor",
            };

            Body = new LeapCommandRequestBody
            {
                Command = new LeapCommand
                {
                    CommandType = CommandTypes.Ping
                }
            };
        }
    }
}
