/*
 * Pairs a Header with an optional Body, the one shape used both for requests sent to the bridge
 * and for responses read back. A null Body is left out of the written JSON.
 */
namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
    /// <summary>
    /// Data structure for LAP Request and LAP Response
    /// </summary>
    public class LapRequestOrResponse
    {

        /// <summary>
        /// LAP object constructor
        /// </summary>
        /// <param name="header">Header data of LAP object</param>
        /// <param name="body">Body data of LAP object</param>
        public LapRequestOrResponse(Header header, Body body)
        {
            // Either argument may be null; the public key read request passes a null body.
            this.Header = header;
            this.Body = body;
        }

        /// <summary>
        /// LAP Header
        /// </summary>
        public Header Header { get; set; }

        /// <summary>
        /// LAP Body
        /// </summary>
        public Body Body { get; set; }
    }
}
