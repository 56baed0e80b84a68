/*
 * Client end of the local named pipe used by the GUI. A caller connects with Start or StartAsync,
 * which wait up to the constructor's timeout and then switch the stream to message mode. It then
 * sends text with Send and reads one whole reply with Receive. It finishes with Stop, which
 * disposes the stream, so one instance serves a single connection. Errors are logged rather than
 * thrown, and a failed connect leaves IsConnected false for callers to check.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;

using Belridor.Gulliver.CoreInfrastructure.Logging;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication
{
    [BelridorLogging]
    public class PipeClient : IIpcClient
    {
        private static ILogger<PipeClient> Log => BelridorLogging<PipeClient>.Log;
        /// <summary>
        /// In milliseconds, so the default 30000 is 30 seconds; both Start and StartAsync use it.
        /// </summary>
        private readonly int _connectTimeoutMilliseconds;
        private readonly NamedPipeClientStream _pipeClient;

        public PipeClient(string pipeName, int connectTimeoutMilliseconds = 30000)
        {
            _connectTimeoutMilliseconds = connectTimeoutMilliseconds;
            // Created once per instance; Asynchronous lets BeginWrite and ReadAsync use overlapped
            // I/O on the pipe.
            _pipeClient = new NamedPipeClientStream(
                ".",  // local machine
                pipeName,
                PipeDirection.InOut,
                PipeOptions.Asynchronous);
        }

        public bool IsConnected => _pipeClient.IsConnected;

        /// <summary>
        /// This function waits synchormously until the Service responds
        /// </summary>
        public void Start()
        {
            try
            {
                _pipeClient.Connect(_connectTimeoutMilliseconds);
                // ReadMode can be set only after connecting. Message mode is what gives
                // IsMessageComplete its meaning in ReadMessageAsync.
                if (OperatingSystem.IsWindows()) _pipeClient.ReadMode = PipeTransmissionMode.Message;
            }
            catch (TimeoutException ex)
            {
                Log.LogError(ex, "Failed to connect to Connect Sync Service within specified time of 2 minutes. Please make sure Sync Service is running");
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while connecting to Connect Sync Service. {ExceptionMessage}", ex.Message);
            }
        }

        public async Task StartAsync()
        {
            try
            {
                await _pipeClient.ConnectAsync(_connectTimeoutMilliseconds);
                // Same step as in Start: message mode must follow the completed connect.
                if (OperatingSystem.IsWindows()) _pipeClient.ReadMode = PipeTransmissionMode.Message;
            }
            catch (TimeoutException ex)
            {
                Log.LogError(ex, "Failed to connect to Connect Sync Service within specified time of 2 minutes. Please make sure Sync Service is running");
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while connecting to Connect Sync Service. {ExceptionMessage}", ex.Message);
            }
        }

        public void Stop()
        {
            try
            {
                if (_pipeClient.IsConnected && OperatingSystem.IsWindows())
                {
                    // Blocks until the server has read everything written, so a message sent just
                    // before Stop is not lost when the pipe closes.
                    _pipeClient.WaitForPipeDrain();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while disconnecting from Connect Sync Service. {ExceptionMessage}", ex.Message);
            }
            finally
            {
                // Runs even after an error; a disposed stream cannot connect again, so each
                // connection needs a new PipeClient.
                _pipeClient.Close();
                _pipeClient.Dispose();
            }
        }

        public void Send(string message)
        {
            try
            {
                // Elsewhere than on Windows a pipe has no message mode, so a NUL ends each message.
                var buf = Encoding.UTF8.GetBytes(message.TrimEnd('\0') + (OperatingSystem.IsWindows() ? "" : "\0"));
                // Returns before the write completes, and EndWriteCallBack finishes it. A single
                // write call in message mode arrives at the server as one message.
                _pipeClient.BeginWrite(buf, 0, buf.Length, EndWriteCallBack, _pipeClient);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while writing data to Connect Sync Service. {ExceptionMessage}", ex.Message);
            }
        }

        public async Task<string> Receive()
        {
            try
            {
                byte[] data = await ReadMessageAsync(_pipeClient);
                return OperatingSystem.IsWindows() ? Encoding.UTF8.GetString(data) : Encoding.UTF8.GetString(data).TrimEnd('\0');
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while receiving data from Connect Sync Service. {ExceptionMessage}", ex.Message);
                return String.Empty;
            }
        }

        private void EndWriteCallBack(IAsyncResult asyncResult)
        {
            try
            {
                _pipeClient.EndWrite(asyncResult);
                if (_pipeClient.IsConnected)
                {
                    // Skipped when the server has already gone, so Flush is not attempted on a
                    // broken pipe.
                    _pipeClient.Flush();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while sending data to Connect Sync Service. {ExceptionMessage}", ex.Message);
            }
        }

        /// <summary>
        /// Loops over 1024-byte reads until the pipe reports the message complete, collecting the
        /// chunks in a MemoryStream. Example: a 2500-byte reply takes reads of 1024, 1024 and 452
        /// bytes.
        /// </summary>
        private static async Task<byte[]> ReadMessageAsync(PipeStream pipe)
        {
            byte[] buffer = new byte[1024];
            try
            {
                using var ms = new MemoryStream();
                int bytesRead;
                do
                {
                    bytesRead = await pipe.ReadAsync(buffer, 0, buffer.Length);
                    ms.Write(buffer, 0, bytesRead);
                } while (OperatingSystem.IsWindows() ? !pipe.IsMessageComplete : bytesRead > 0 && buffer[bytesRead - 1] != 0);

                return ms.ToArray();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "An error occurred while reading data from Connect Sync Service. {ExceptionMessage}", ex.Message);
                return Array.Empty<byte>();
            }
        }
    }
}
