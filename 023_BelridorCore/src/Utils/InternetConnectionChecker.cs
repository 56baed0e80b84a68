/*
 * Pings one host on a timer and logs each reply's address, TTL, don't-fragment flag, buffer size
 * and status, tagged with this machine's first IPv4 address. Start creates a timer that fires
 * every interval milliseconds, and each tick sends one synchronous ping.
 */
namespace Belridor.Core.Utils {
    using System;
    using System.Text;
    using System.Timers;

    using Belridor.Gulliver.CoreInfrastructure.Logging;

    using Microsoft.Extensions.Logging;

    using System.Net;
    using System.Net.NetworkInformation;

    [BelridorLogging]
    public class InternetConnectionChecker {
        private readonly IPAddress host;
        private readonly int interval;
        /// <summary>
        /// This is resolved once, when the type is first used; it is "?" if the host has no IPv4
        /// address.
        /// </summary>
        private static readonly string SOURCE_ADDRESS = UtilityFunctions.GetIPAddress();

        public InternetConnectionChecker(IPAddress host, int interval) {
            this.host = host;
            this.interval = interval;
        }

        public void Start() {
            // The timer is referenced only by this local and its handler, so each Start call
            // starts another independent pinging timer.
            Timer connectTimer = new Timer();
            connectTimer.Elapsed += (source, e) => {
                Ping();
            };
            connectTimer.Interval = interval;
            connectTimer.Enabled = true;
            connectTimer.Start();
        }

        private void Ping() {
            using var pingSender = new Ping();
            var options = new PingOptions { DontFragment = true };
            // This is a 32-character ASCII payload, so 32 bytes are sent.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.Default.GetBytes(data);
            // Send waits this many milliseconds for a reply before reporting a non-success status
            // such as TimedOut.
            int timeout = 120;
            PingReply reply = pingSender.Send(this.host, timeout, buffer, options);
            string replyDisplay = string.Empty;
            // Round-trip time is reported only on success, so other statuses log an empty addend.
            if (reply.Status == IPStatus.Success) {
                replyDisplay = $"with RoundTrip time: {reply.RoundtripTime}";
            }
            Log.LogInformation("[{SourceAddress}] Ping to {ReplyAddress} with options (TTL: {TTL}, Don't Fragment: {DontFragment}, Buffer size:{BufferSize}) {Status} {Addend}",
                SOURCE_ADDRESS,
                reply.Address,
                reply.Options?.Ttl,
                reply.Options?.DontFragment,
                reply.Buffer.Length,
                reply.Status,
                replyDisplay);
        }

        static ILogger<InternetConnectionChecker> Log => BelridorLogging<InternetConnectionChecker>.Log;
    }
}
