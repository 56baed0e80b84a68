/*
 * Carries one received packet string as event data for EventArgs-based handlers.
 */
using System;

namespace NwkComm
{
    public class PacketReceivedEventArgs : EventArgs
    {
        public string PacketReceived { get; set; }

        public PacketReceivedEventArgs(string packet)
        {
            this.PacketReceived = packet;
        }
    }
}
