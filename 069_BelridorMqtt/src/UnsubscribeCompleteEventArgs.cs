/*
 * Carries the packet identifier and success flag of a finished unsubscribe to event handlers,
 * adding nothing to its base.
 */
namespace Belridor.Mqtt
{
    /// <summary>
    ///  Provide data for the UnsubscribeComplete event.
    /// </summary>
    public class UnsubscribeCompleteEventArgs : PacketIdentifierEventArgs
    {
        internal UnsubscribeCompleteEventArgs(ushort packetIdentifier, bool succeeded) :
            base(packetIdentifier, succeeded)
        {
        }
    }
}
