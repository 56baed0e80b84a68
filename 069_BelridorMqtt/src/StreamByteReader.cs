/*
 * Wraps a Stream as a blocking byte source for packet parsing, turning end of stream and stream
 * failures into false results instead of exceptions. It can read single bytes, exact-length byte
 * runs, big-endian ushorts and four-byte ints. When a single-byte read ends or fails,
 * OnStreamCloseAction is queued on the thread pool, so the caller gets false at once and the
 * callback runs later on another thread. The packet parser resets BytesReadCounter after the
 * remaining length, so from then on it counts only variable header and payload bytes.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Belridor.Mqtt
{
    /// <summary>
    ///  Byte Reader for a Stream object.
    /// </summary>
    internal class StreamByteReader : IByteReader
    {
        private readonly Stream _stream;

        public StreamByteReader(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Advanced only after a read fully succeeds; ResetBytesReadCounter puts it back to zero.
        /// </summary>
        public int BytesReadCounter { get; private set; }

        public Action? OnStreamCloseAction { get; set; }

        public bool TryReadByte(out byte byteRead)
        {
            try
            {
                var @byte = _stream.ReadByte();

                // ReadByte returns -1 at end of stream, which is handled the same way as a closed
                // connection.
                if (@byte == -1)
                {
                    return this.OnStreamClosedInternal(out byteRead);
                }

                BytesReadCounter++;
                byteRead = (byte) @byte;

                return true;
            }
            catch (IOException)
            {
                return this.OnStreamClosedInternal(out byteRead);
            }
            catch (ObjectDisposedException)
            {
                return this.OnStreamClosedInternal(out byteRead);
            }
        }

        public bool TryReadBytes(int numberOfBytesToRead, out byte[] bytesRead)
        {
            try
            {
                // Read may return fewer bytes than requested, so the loop keeps asking for the
                // rest until the array is full; a request for zero bytes skips the loop and
                // succeeds with an empty array.
                var bytes = new byte[numberOfBytesToRead];
                var readTotal = 0;

                while (numberOfBytesToRead > readTotal)
                {
                    var read = _stream.Read(
                        bytes, readTotal, numberOfBytesToRead - readTotal);

                    // A zero-byte Read means end of stream: the partial data is dropped, the
                    // counter stays unchanged and this path queues no close callback.
                    if (read == 0)
                    {
                        bytesRead = Array.Empty<byte>();

                        return false; // the end of the stream was reached before all bytes were read
                    }

                    readTotal += read;
                }

                this.BytesReadCounter += numberOfBytesToRead;

                bytesRead = bytes;

                return true;
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is IOException)
            {
                // fire and forget this task
                Task.Run(() =>
                {
                    this.OnStreamCloseAction?.Invoke();
                });

                bytesRead = Array.Empty<byte>();

                return false;
            }
        }

        public bool TryReadInt(out int intRead)
        {
            if (this.TryReadBytes(4, out var readBytes))
            {
                intRead = readBytes.Create();
                return true;
            }

            intRead = 0;

            return false;
        }

        public bool TryReadUShort(out ushort uShortRead)
        {
            // The first byte read is the most significant, so wire bytes 0x01 then 0x02 give 258;
            // if the first read fails, the second is not attempted.
            if (this.TryReadByte(out byte byte2) && this.TryReadByte(out byte byte1))
            {
                uShortRead = UShortUtilities.Create(byte2, byte1);
                return true;
            }

            uShortRead = 0;

            return false;
        }

        public void ResetBytesReadCounter()
        {
            BytesReadCounter = 0;
        }

        private bool OnStreamClosedInternal(out byte byteReadInternal)
        {
            // fire and forget this task
            Task.Run(() =>
            {
                this.OnStreamCloseAction?.Invoke();
            });

            byteReadInternal = 0;

            return false;
        }
    }
}
