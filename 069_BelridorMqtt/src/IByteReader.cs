/*
 * Read side of a connection, handed to the session through ConnectionEstablished by each provider.
 * The Try methods report running out of data by returning false rather than by throwing; the
 * WebSocket reader blocks until a message arrives and returns false when cancelled.
 * BytesReadCounter grows by one per byte consumed until ResetBytesReadCounter zeroes it.
 */
namespace Belridor.Mqtt;

public interface IByteReader
{
    /// <summary>
    /// Gets the number of bytes that have been read.
    /// </summary>
    int BytesReadCounter { get; }

    /// <summary>
    /// Tries to read a byte.
    /// </summary>
    /// <param name="byteRead">The <see cref="byte"/> that has been read.</param>
    /// <returns>When read successfully, returns true; otherwise false.</returns>
    bool TryReadByte(out byte byteRead);

    /// <summary>
    /// Tries to read the specified number of bytes.
    /// </summary>
    /// <param name="numberOfBytesToRead">The number of bytes to read.</param>
    /// <param name="bytesRead">The bytes that have been read.</param>
    /// <returns>When read successfully, returns true; otherwise false.</returns>
    bool TryReadBytes(int numberOfBytesToRead, out byte[] bytesRead);

    /// <summary>
    /// Tries to read a two byte unsigned integer.
    /// </summary>
    /// <param name="uShortRead">The <see cref="ushort"/> that has been read.</param>
    /// <returns>When read successfully, returns true; otherwise false.</returns>
    bool TryReadUShort(out ushort uShortRead);

    /// <summary>
    /// Resets the bytes read counter.
    /// </summary>
    void ResetBytesReadCounter();
}
