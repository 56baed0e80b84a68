/*
 * Models a reply that lists device definitions under Body.Devices.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class ReadMultipleDeviceDefinitionCommandResponse : LeapCommandResponse
    {
        public ReadMultipleDeviceDefinitionCommandResponseBody Body { get; set; }

        public override bool IsValid()
        {
            // Valid only if the base checks pass and the status is exactly "200 OK"; any other
            // status, "204 NoContent" included, is rejected.
            return base.IsValid() && Header.StatusCode == "200 OK";
        }
    }
    public class ReadMultipleDeviceDefinitionCommandResponseBody : LeapCommandResponseBody
    {
        public List<DeviceDefinition> Devices { get; set; }
    }
}
