/*
 * Frames text messages on a stream with a delimiter, CRLF by default. ReadAsync returns the next
 * complete message and keeps any text past it in the caller's StringBuilder for the next call.
 * Write sends the message plus the delimiter as UTF-8.
 */
namespace Belridor.Core.Utils {
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading.Tasks;

    using Belridor.Services.Core.Infrastructure.Utils;

    public class NetworkHelper : Singleton<NetworkHelper> {
        private const short BUFFER_SIZE = 2048;
        private const string DEFAULT_DELIMITER = "\r\n";
        private static readonly ConditionalWeakTable<StringBuilder, Decoder> decoders = new ConditionalWeakTable<StringBuilder, Decoder>();

        private NetworkHelper() { }

        public async Task<string> ReadAsync(Stream stream, StringBuilder receivedData, string delimiter = DEFAULT_DELIMITER) {
            byte[] receiveBuffer = new byte[BUFFER_SIZE];
            char[] charBuffer = new char[Encoding.UTF8.GetMaxCharCount(BUFFER_SIZE)];
            Decoder decoder = decoders.GetValue(receivedData, _ => Encoding.UTF8.GetDecoder());

            // Buffered data is checked first, so a message left over from an earlier read returns
            // without touching the stream.
            int indexOf = receivedData.ToString().IndexOf(delimiter);

            while (indexOf == -1) {
                int bytesReceived = await stream.ReadAsync(receiveBuffer, 0, BUFFER_SIZE);

                if (bytesReceived == 0) {
                    // A zero-byte read means the peer closed the stream before a delimiter
                    // arrived.
                    throw new EndOfStreamException();
                } else {
                    //Connection still alive, but there is no delimiter yet. get more data from the wire.
                    int charCount = decoder.GetChars(receiveBuffer, 0, bytesReceived, charBuffer, 0);
                    receivedData.Append(charBuffer, 0, charCount);

                    indexOf = receivedData.ToString().IndexOf(delimiter);
                }
            }

            string returnValue = receivedData.ToString(0, indexOf);
            // For example, with a buffer of "ab\r\ncd" this returns "ab" and leaves "cd" for the
            // next call.
            receivedData.Remove(0, returnValue.Length + delimiter.Length); // throw out the parsed return
            return returnValue;
        }

        public void Write(Stream stream, string message, string delimiter = DEFAULT_DELIMITER) {
            byte[] toSend = Encoding.UTF8.GetBytes(message + delimiter);

            // Locking on the stream instance keeps concurrent writers from interleaving their
            // bytes.
            lock (stream) {
                stream.Write(toSend, 0, toSend.Length);
                stream.Flush();
            }
        }
    }
}
