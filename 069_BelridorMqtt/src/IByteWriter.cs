/*
 * Write side of a connection: the Write calls add to the current message and WriteComplete ends
 * it. The WebSocket writer, for example, buffers everything and sends one binary message only when
 * WriteComplete is called.
 */
namespace Belridor.Mqtt;

public interface IByteWriter
{
    /// <summary>
    /// Writes a byte to the stream.
    /// </summary>
    /// <param name="value">The byte to write.</param>
    void Write(byte value);

    /// <summary>
    /// Writes an unsigned short.
    /// </summary>
    /// <param name="value">The unsigned short to write.</param>
    void Write(ushort value);

    /// <summary>
    /// Writes an array of bytes to the stream.
    /// </summary>
    /// <param name="value">The array of bytes to write.</param>
    void Write(byte[] value);

    /// <summary>
    /// Writes a string.
    /// </summary>
    /// <param name="value">The string to write.</param>
    void Write(string value);

    /// <summary>
    /// Indicates that the writing of a message is complete.
    /// </summary>
    void WriteComplete();
}
