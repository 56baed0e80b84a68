/*
 * Delegate and payload for a critical device upload error, which is reported against a whole link
 * rather than a single device.
 */
using System;

using Belridor.Gulliver.Infrastructure.DataModel;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public delegate void DeviceUploadCriticalErrorEventDelegate(object sender, DeviceUploadCriticalErrorEventArgs e);

    public struct DeviceUploadCriticalErrorEventArgs
    {
        /// <summary>
        /// Chaining to this() zeroes the struct before the auto-property is assigned, as a struct
        /// constructor needs. The private setter means LinkId is set only here.
        /// </summary>
        public DeviceUploadCriticalErrorEventArgs(LinkId in_linkId)
        : this()
        {
            LinkId = in_linkId;
        }

        public LinkId LinkId { get; private set; }
    }
}
