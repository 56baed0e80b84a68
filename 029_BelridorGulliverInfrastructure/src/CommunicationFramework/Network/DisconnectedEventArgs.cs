using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    /// <summary>
    /// Encapsulates disconnected event arguments.
    /// SystemId : System id to find the corresponding receiver.
    /// </summary>
    public class DisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the system id.  This system id can
        /// be used to find the corresponding receiver
        /// associated with this disconnect event.
        /// </summary>
        public Byte SystemId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the DisconnectedEventArgs class
        /// using the specified system id.
        /// </summary>
        /// <param name="sysId">The system id of the system that has
        /// been disconnected</param>
        public DisconnectedEventArgs(Byte sysId)
        {
            SystemId = sysId;
        }
    }
}
