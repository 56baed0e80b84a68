/*
 * Writes protocol values to a Stream in wire order and keeps a running count of the bytes written,
 * for use by derived writers. A ushort goes out as two bytes, most significant first, and a string
 * goes through ToProtocolBytes. After a whole packet has been written, ControlPacketBase.WriteData
 * calls WriteComplete as a hook for derived writers. The protected constructor leaves Stream null,
 * so a derived class must assign it before any Write call.
 */
using System;
using System.IO;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt
{
    /// <summary>
    ///  Byte Writer object for writing to a Stream.
    /// </summary>
    internal class StreamByteWriter : IByteWriter
    {
        public StreamByteWriter(Stream stream)
        {
            this.Stream = stream;
        }

        // Initializes a new instance without a Stream.
        protected StreamByteWriter()
        {
        }

        protected int BytesWritten { get; private set; }

        protected Stream? Stream { get; set; }

        /// <summary>
        /// Writes a byte to the stream.
        /// </summary>
        /// <param name="value">
        /// A byte containing the byte to be written.
        /// </param>
        public void Write(byte value)
        {
            // Stream is dereferenced with the null-forgiving operator, so writing before Stream is
            // set throws NullReferenceException.
            this.Stream!.WriteByte(value);
            this.BytesWritten++;
        }

        /// <summary>
        /// Writes an int to the stream.
        /// </summary>
        /// <param name="value">
        /// An integer containing the bytes to be written.
        /// </param>
        public void Write(int value)
        {
            // Delegates to the byte-array overload, which also advances BytesWritten.
            this.Write(value.GetBytes());
        }

        /// <summary>
        /// Writes a ushort to the stream.
        /// </summary>
        /// <param name="value">
        /// A ushort containing the bytes to be written.
        /// </param>
        public void Write(ushort value)
        {
            // 2 bytes
            this.Stream!.WriteByte(value.GetMostSignificantByte());
            // For example, 258 (0x0102) is written as 0x01 then 0x02.
            this.Stream!.WriteByte(value.GetLeastSignificantByte());
            this.BytesWritten += 2;
        }

        /// <summary>
        ///  Writes an array of bytes to the stream.
        /// </summary>
        /// <param name="value">
        /// An array of bytes to be written.
        /// </param>
        public void Write(byte[] value)
        {
            ArgumentNullException.ThrowIfNull(value);

            this.Stream!.Write(value);
            this.BytesWritten += value.Length;
        }

        /// <summary>
        /// Writes a string to the stream, writing the length of the string and then the string value.
        /// </summary>
        /// <param name="value">
        /// A string to be written.
        /// </param>
        public void Write(string value)
        {
            // A null string is still written, as the protocol bytes of an empty string.
            this.Write(
                value != null
                    ? value.ToProtocolBytes()
                    : string.Empty.ToProtocolBytes());
        }

        public virtual void WriteComplete()
        {
            // do nothing by default, derived classes that need a special behavior should override this.
        }

        protected void ClearBytesWrittenCounter()
        {
            this.BytesWritten = 0;
        }
    }
}
