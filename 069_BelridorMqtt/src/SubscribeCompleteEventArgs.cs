/*
 * Carries the outcome of a subscribe request to event handlers. The base type holds the packet
 * identifier and the success flag, and this type adds one return code per requested topic.
 */
using System.Collections.Generic;

namespace Belridor.Mqtt
{
    /// <summary>
    ///  Provides data for the SubscribeComplete event.
    /// </summary>
    public class SubscribeCompleteEventArgs : PacketIdentifierEventArgs
    {
        internal SubscribeCompleteEventArgs(ushort packetIdentifier, bool succeeded, IEnumerable<SubscribeReturnCode> subscribeReturnCodes)
            : base(packetIdentifier, succeeded)
        {
            SubscribeReturnCodes = subscribeReturnCodes;
        }

        /// <summary>
        ///  Gets a list of subscribe return codes for all the requested subscribe topics.
        /// </summary>
        public IEnumerable<SubscribeReturnCode> SubscribeReturnCodes { get; private set; }
    }
}
