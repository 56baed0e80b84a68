/*
 * Base of the completion event args: the packet identifier of the finished request and whether it
 * succeeded (false after a timeout).
 */
using System;

namespace Belridor.Mqtt;

public class PacketIdentifierEventArgs : EventArgs
{
    internal PacketIdentifierEventArgs(ushort packetIdentifier, bool succeeded)
    {
        PacketIdentifier = packetIdentifier;
        Succeeded = succeeded;
    }

    public ushort PacketIdentifier { get; }

    public bool Succeeded { get; }
}
