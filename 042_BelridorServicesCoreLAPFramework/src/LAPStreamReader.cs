/*
 * Carries one-line JSON messages over a stream to a processor at a given IP address. Each request
 * is written as a single line ending in CR LF, and each response is read back as the next line of
 * text, then returned raw or deserialized. The synchronous send-and-receive overloads all run
 * SendRequest and then GetResponse, so the next line read after a send is taken as its reply. The
 * async send methods only write, and a later GetResponse call must read the reply. Every outgoing
 * and incoming line is logged with the remote address.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Services.Core.LAPFramework.LeapResponses;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Belridor.Services.Core.LAPFramework
{

    /// <summary>
    /// Extends StreamReader and add method SendRequestAndGetBackResponsejson;
    /// that sends the json request and returns json response
    /// </summary>
    [BelridorLoggingAttribute]
    public class LAPStreamReader : StreamReader, ILapStreamReader
    {
        /// <summary>
        /// Read timeout in milliseconds (25 seconds) for the underlying stream; a ReadLine that
        /// waits longer fails, and GetResponse turns that failure into the no-response exception.
        /// </summary>
        public const int ReadTimeOut = 25000;
        public const string LeapCommunicationLoggerName = "LEAPCommunicationLogger";

        /// <summary>
        /// Used only to tag log entries; it plays no part in reading or writing.
        /// </summary>
        private IPAddress remoteServerIPAddress;

        /// <summary>
        /// Creates LAPStreamReader with timeOut of 25 sec (Default).
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="remoteServerIPAddress"></param>
        public LAPStreamReader(Stream stream, IPAddress remoteServerIPAddress) : base(stream, Encoding.UTF8)
        {
            // Setting ReadTimeout on a Stream that does not support timeouts throws
            // InvalidOperationException, so construction fails for such streams.
            this.BaseStream.ReadTimeout = LAPStreamReader.ReadTimeOut;
            this.remoteServerIPAddress = remoteServerIPAddress;
        }

        /// <summary>
        /// This method will generate the json and also will write the line endings to read the nicely formatted json.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public LapRequestOrResponse SendRequestAndGetBackResponse(LapRequestOrResponse request)
        {
            // Serializes the request through the shared helper, then takes the same string path as
            // the other overloads.
            string requestInJSON = LocalAssociationProtocolHelper.GetJsonStringWithNewLine(request);
            return SendRequestAndGetBackResponse<LapRequestOrResponse>(requestInJSON);
        }

        public LapRequestOrResponse SendRequestAndGetBackResponse(string requestInJSON)
        {
            return SendRequestAndGetBackResponse<LapRequestOrResponse>(requestInJSON);
        }

        /// <summary>
        /// Blocks until a full line arrives or the read timeout expires.
        /// </summary>
        public T SendRequestAndGetBackResponse<T>(string requestInJSON)
        {
            SendRequest(requestInJSON);
            return GetResponse<T>();
        }

        public void SendRequest(string requestInJSON)
        {
            Log.LogInformation("Sending request to Server {IpAddress} : {Request}",
                remoteServerIPAddress, requestInJSON);

            // Write the Json line we send out.
            byte[] requestInByteArray = Encoding.UTF8.GetBytes(string.Format("{0}{1}", requestInJSON,
                "\r\n"));
            // Writes straight to BaseStream rather than through a writer, so nothing else buffers
            // the line.
            this.BaseStream.Write(requestInByteArray, 0, requestInByteArray.Length);
        }

        public T GetResponse<T>()
        {
            T response;
            // Stays default (null for reference types) when the line is null or empty, so callers
            // get null rather than an exception at end of stream or on a blank line.
            response = default(T);
            string frameResponsData = string.Empty;
            try
            {
                // ReadLine returns null at end of stream; a timeout or I/O failure throws and is
                // caught below.
                frameResponsData = base.ReadLine();
                Log.LogInformation("Response received from server {IpAddress}: {Response}",
                    remoteServerIPAddress, frameResponsData);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in LAPStreamReader.GetResponse");
                // Any read failure, including the timeout, is rethrown as the no-response
                // exception with the original exception as its inner exception.
                throw new BelridorNoResponseException("No response received for command.", ex);
            }

            if (!String.IsNullOrEmpty(frameResponsData))
            {
                // For T = string the raw line is returned without parsing; the cast through object
                // is how a generic method returns a string as T.
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)frameResponsData;
                }
                // Invalid JSON makes JsonConvert throw a Newtonsoft exception, which is not caught
                // here.
                response = DeserializeResponse<T>(frameResponsData);
            }
            return response;
        }

        public Task SendRequestAsync(string requestInJSON)
        {
            Log.LogInformation("Sending request to server {IpAddress}: {Request}", remoteServerIPAddress,
                requestInJSON);

            // Write the Json line we send out.
            byte[] requestInByteArray = Encoding.UTF8.GetBytes(string.Format("{0}{1}", requestInJSON,
                "\r\n"));
            // Only writes; the reply must still be read with GetResponse.
            return this.BaseStream.WriteAsync(requestInByteArray, 0, requestInByteArray.Length);
        }

        /// <summary>
        /// Sends preprepared JSON string.
        /// </summary>
        /// <param name="requestInJSON"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task SendRequestAsync(string requestInJSON,
            System.Threading.CancellationToken cancellationToken)
        {
            Log.LogInformation("Sending request to server {IpAddress} : {Request}", remoteServerIPAddress, requestInJSON);
            byte[] requestInByteArray = Encoding.UTF8.GetBytes(string.Format("{0}{1}", requestInJSON,
                "\r\n"));
            // Same as the overload above, except that the token can cancel the pending write.
            return this.BaseStream.WriteAsync(requestInByteArray, 0, requestInByteArray.Length, cancellationToken);
        }

        /// <summary>
        /// Internal so that other code in the assembly parses replies with the same serializer
        /// settings as this reader.
        /// </summary>
        internal static T DeserializeResponse<T>(string lapResponse)
        {
            return JsonConvert.DeserializeObject<T>(lapResponse,
                LocalAssociationProtocolHelper.JsonSerializerSettings);
        }


        /// <summary>
        /// Resolved from the static logging accessor on each use; no logger field is kept here.
        /// </summary>
        static Microsoft.Extensions.Logging.ILogger<LAPStreamReader> Log => BelridorLogging<LAPStreamReader>.Log;
    }
}
