/*
 * Hands the reader and writer of a freshly opened connection from a communications provider to
 * its subscribers.
 */
using System;

namespace Belridor.Mqtt;

public class ConnectionEstablishedEventArgs : EventArgs
{
    public ConnectionEstablishedEventArgs(IByteReader byteReader, IByteWriter byteWriter)
    {
        ByteReader = byteReader;
        ByteWriter = byteWriter;
    }

    public IByteReader ByteReader { get; }

    public IByteWriter ByteWriter { get; }
}
