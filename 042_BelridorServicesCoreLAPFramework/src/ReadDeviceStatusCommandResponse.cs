/*
 * Reply to a device status read, identified as DeviceStatus by its ResponseType, with the
 * DeviceStatus in its body.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class ReadDeviceStatusCommandResponse : LeapCommandResponse
	{
		public override LeapResponseType ResponseType => LeapResponseType.DeviceStatus;

		public ReadDeviceStatusCommandResponseBody Body { get; set; }
	}
	
	public class ReadDeviceStatusCommandResponseBody : LeapCommandResponseBody
	{
		public DeviceStatus DeviceStatus { get; set; }
	}
}
