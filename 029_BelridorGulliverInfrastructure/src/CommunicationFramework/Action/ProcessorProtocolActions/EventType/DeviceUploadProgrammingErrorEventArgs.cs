/*
 * Delegate and payload for a programming error during a device upload. The payload names the
 * device by DeviceId and carries an IsSameComponent flag that callers may set after construction.
 */
using System;

using Belridor.Gulliver.Infrastructure.DataModel;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public delegate void DeviceUploadProgrammingErrorEventDelegate(object sender, DeviceUploadProgrammingErrorEventArgs e);

    public struct DeviceUploadProgrammingErrorEventArgs
    {
        /// <summary>
        /// Chaining to this() zeroes the struct before DeviceId is set. IsSameComponent is false
        /// whether the struct comes from this constructor or from default.
        /// </summary>
        public DeviceUploadProgrammingErrorEventArgs(DeviceId in_deviceId)
        : this()
        {
            DeviceId = in_deviceId;
        }

        public DeviceId DeviceId { get; private set; }
        public bool IsSameComponent { get; set; } = false;
    }
}
