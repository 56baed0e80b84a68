/*
 * Models the reply that carries expanded status for several devices at once, as a list in the
 * body. The list is null when the JSON omits it and empty when the JSON array is empty, so callers
 * must handle both cases.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    /// <summary>
    /// Read MultipleDeviceExpandedStatus Command Response
    /// </summary>
    public class MultipleDeviceExpandedStatusCommandResponse : LeapCommandResponse
    {
        /// <summary>Response body of Read MultipleDeviceExpandedStatus Command</summary>
        public MultipleDeviceExpandedStatusCommandResponseBody Body { get; set; }
    }

    /// <summary>
    /// Read MultipleDeviceExpandedStatus Command Response
    /// </summary>
    public class MultipleDeviceExpandedStatusCommandResponseBody : LeapCommandResponseBody
    {
        public List<DeviceExpandedStatus> DeviceExpandedStatuses { get; set; }
    }
}
