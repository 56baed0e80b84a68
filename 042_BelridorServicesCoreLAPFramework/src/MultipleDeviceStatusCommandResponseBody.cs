/*
 * Reply whose body holds a list of expanded status entries, one for each device reported.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
	public class MultipleDeviceStatusCommandResponse : LeapCommandResponse
	{
		public MultipleDeviceStatusCommandResponseBody Body { get; set; }
	}

	public class MultipleDeviceStatusCommandResponseBody : LeapCommandResponseBody
	{
		public List<DeviceExpandedStatus> DeviceExpandedStatuses { get; set; }
	}
}
