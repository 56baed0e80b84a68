/*
 * Models a reply that lists device statuses under Body.DeviceStatuses.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class ReadMultipleDeviceStatusCommandResponse : LeapCommandResponse
    {
        public ReadMultipleDeviceStatusCommandResponseBody Body { get; set; }

        public override bool IsValid()
        {
            // Accepts "204 NoContent" as well as "200 OK" once the base checks pass, and the
            // status strings must match exactly, including case and spacing.
            return base.IsValid() && 
                (this.Header.StatusCode == "200 OK" || this.Header.StatusCode == "204 NoContent");
        }
    }
    public class ReadMultipleDeviceStatusCommandResponseBody : LeapCommandResponseBody
    {
        public List<DeviceStatus> DeviceStatuses { get; set; }
    }
}
