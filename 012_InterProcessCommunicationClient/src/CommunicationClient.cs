/*
 * Frames and unframes the request/response and event messages exchanged with the server process
 * over three pipe streams. Each message is a 4-byte length followed by that many bytes. Write
 * sends a request on the writer stream and blocks until the server has drained it, and Read then
 * blocks for the matching reply on the reader stream. Requests and replies are paired only by
 * their order, so each write must be followed by its read before the next request is sent.
 * ListenAndRaiseEvent runs separately, reads event messages from the event stream and hands each
 * one to a callback until Dispose marks the client disposed.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Text;
using InterProcessCommunicationUtility;
using static InterProcessCommunicationUtility.BinaryDeserializer;

namespace InterProcessCommunicationClient
{
    [BelridorLoggingAttribute]
    internal class CommunicationClient : IDisposable
    {
        /// <summary>
        /// Owns the three streams; disposing the client disposes them through this object.
        /// </summary>
        private readonly CommunicationClientConfiguration communicationClientConfiguration;

        /// <summary>
        /// Checked by the event loop on every pass; it is set before the streams are closed so that
        /// the failing pending read ends the loop.
        /// </summary>
        private bool IsDisposed { get; set; }

        private static ILogger<CommunicationClient> Log => BelridorLogging<CommunicationClient>.Log;

        internal CommunicationClient(CommunicationClientConfiguration communicationClientConfiguration)
        {
            this.communicationClientConfiguration = communicationClientConfiguration;
        }

        /// <summary>
        /// Blocks until a complete reply has arrived on the reader stream.
        /// </summary>
        public InterProcessCommunicationUtility.Response<T> Read<T>()
        {
            return ReadData<T>(communicationClientConfiguration.Reader);
        }

        private InterProcessCommunicationUtility.Response<T> ReadData<T>(System.IO.Stream reader)
        {
            // Reads the length prefix first; ReadExactly throws if the stream ends before all four
            // bytes arrive.
            byte[] responseLength = new byte[4];
            reader.ReadExactly(responseLength, 0, responseLength.Length);

            int responseLengthAsInt = 0;
            using (System.IO.MemoryStream responseLengthInMemoryStream = new MemoryStream(responseLength)) using (System.IO.BinaryReader responseLengthReader = new(responseLengthInMemoryStream))
            {
                // BinaryReader decodes the prefix as little-endian, matching BitConverter on a
                // little-endian machine, so a 10-byte body arrives as 0A 00 00 00.
                responseLengthAsInt = responseLengthReader.ReadInt32();
            }

            // The body buffer is sized exactly from the prefix, so the next read consumes only
            // this message and leaves the following one in the stream.
            byte[] response = new byte[responseLengthAsInt];
            reader.ReadExactly(response, 0, response.Length);

            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(response)) using (System.IO.BinaryReader binaryReader = new(memoryStream))
            {
                // The first body byte tells whether the server reports a failure; a PayloadType
                // byte and the payload come after it.
                bool isErrorResponse = binaryReader.ReadBoolean();
                if (isErrorResponse)
                {
                    // An error payload is always read as a string response, and only its Exception
                    // is carried into a Response of the caller's type, so ResponseData stays at
                    // its default.
                    InterProcessCommunicationUtility.Response<string> deserializedError = (InterProcessCommunicationUtility.Response<string>)DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
                    return new InterProcessCommunicationUtility.Response<T>() { Exception = deserializedError.Exception };
                }

                // On success the payload must deserialize to exactly Response<T>, or the cast
                // throws InvalidCastException.
                return (InterProcessCommunicationUtility.Response<T>)DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
            }
        }

        /// <summary>
        /// Writes data from the provided buffer to the specified bit stream.
        /// </summary>
        /// <param name="buffer">The byte array containing the data to write.</param>
        /// <param name="bytesRead">The number of bytes to read from the buffer and write to the stream.</param>
        /// <remarks>This method writes the specified number of bytes from the buffer to the underlying
        /// bit stream. Ensure that the buffer contains at least 'bytesRead' bytes before calling this method. The
        /// caller is responsible for managing the buffer size and the lifetime of the data.</remarks>
        public void Write(byte[] buffer, int bytesRead)
        {
            WriteData(communicationClientConfiguration.Writer, buffer, bytesRead);
        }

        private void WriteData(System.IO.Stream writer, byte[] buffer, int bytesRead)
        {
            // The prefix records bytesRead, not buffer.Length, so only the first bytesRead bytes
            // count as the message.
            byte[] sendLengthBuffer = BitConverter.GetBytes(bytesRead);
            // Sending length of following packet
            writer.Write(sendLengthBuffer, 0, sendLengthBuffer.Length);

            // Writing capability buffer
            writer.Write(buffer, 0, bytesRead);
#pragma warning disable CA1416 // Pipes can be created on windows only and this operation works on windows only
            if (OperatingSystem.IsWindows()) ((System.IO.Pipes.AnonymousPipeServerStream)writer).WaitForPipeDrain();
#pragma warning restore CA1416
        }

        /// <summary>
        /// Runs until Dispose, typically on a background task, and blocks on the event stream
        /// between messages.
        /// </summary>
        public void ListenAndRaiseEvent(RaiseEventCallbackDelegate raiseEventCallback)
        {
            while (!IsDisposed)
            {
                bool messageRead = false;
                try
                {
                    // Event messages use the same 4-byte length framing as replies.
                    byte[] responseLength = new byte[4];
                    communicationClientConfiguration.EventReader.ReadExactly(responseLength, 0, responseLength.Length);

                    int responseLengthAsInt = 0;
                    using (System.IO.MemoryStream responseLengthInMemoryStream = new MemoryStream(responseLength)) using (System.IO.BinaryReader responseLengthReader = new(responseLengthInMemoryStream))
                    {
                        responseLengthAsInt = responseLengthReader.ReadInt32();
                    }

                    byte[] response = new byte[responseLengthAsInt];
                    communicationClientConfiguration.EventReader.ReadExactly(response, 0, response.Length);
                    messageRead = true;
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(response)) using (System.IO.BinaryReader binaryReader = new(memoryStream))
                    {
                        // Item1: Remote Type
                        // Item2: EventName
                        // Item3: Tuple<Type, object>
                        string eventName = binaryReader.ReadString();

                        // After the event name string comes the remote type, then one count byte,
                        // then that many type/value pairs, each preceded by its PayloadType byte.
                        Type remoteType = (Type)DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
                        byte argumentsCount = binaryReader.ReadByte();
                        Tuple<Type, object>[] argTypeValuePairs = new Tuple<Type, object>[argumentsCount];
                        for (int i = 0; i < argumentsCount; i++)
                        {
                            // Each pair is read as a declared type followed by the value, so a
                            // message with count 2 holds four serialized items after the remote
                            // type.
                            Type propertyType = (Type)DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
                            object deserializedObject = DeserializeData(binaryReader, (PayloadType)binaryReader.ReadByte());
                            argTypeValuePairs[i] = new Tuple<Type, object>(propertyType, deserializedObject);
                        }

                        // The callback runs on this listening thread, and no further events are
                        // read until it returns.
                        raiseEventCallback.Invoke(remoteType, eventName, argTypeValuePairs);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while reading from the event stream ends the loop; any other
                    // failure, such as an exception thrown by the callback, is only logged and
                    // the loop then continues unless IsDisposed has been set.
                    if (!messageRead)
                    {
                        if (!IsDisposed)
                        {
                            Log.LogError(ex, "Event stream read failed; event listening stopped.");
                        }
                        break;
                    }
                    Log.LogDebug(ex.Message);
                }
            }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Setting the flag first lets the listener exit after its pending read fails on the
            // closed stream.
            IsDisposed = true;
            communicationClientConfiguration?.Dispose();
        }

        #endregion IDisposable
    }
}
