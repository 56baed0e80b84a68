/*
 * Describes one LAP message: status code, request type, client tag, target URL and body content
 * type. Any of these may be null. LAPHelper leaves null members out when writing JSON, so a
 * request built with only a type, tag and URL sends just those three.
 */
namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
    /// <summary>
    /// LAP Header data structure
    /// </summary>
    public class Header
    {
        /// <summary>
        /// Header constructor
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="requestType"></param>
        /// <param name="clientTag"></param>
        /// <param name="url"></param>
        /// <param name="contentType"></param>
        public Header(string statusCode, RequestType requestType, string clientTag, string url, string contentType)
        {
            this.StatusCode = statusCode;
            // RequestType is an enum, and LAPHelper's writer emits its name, such as "Read",
            // rather than its number.
            this.RequestType = requestType;
            this.ClientTag = clientTag;
            this.Url = url;
            this.ContentType = contentType;
        }

        /// <summary>
        /// Status code of LAP response or request
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Type of request
        /// </summary>
        public RequestType RequestType { get; set; }

        /// <summary>
        /// Tag of request
        /// </summary>
        public string ClientTag { get; set; }

        /// <summary>
        /// URL of request
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Content type of the body
        /// </summary>
        public string ContentType { get; set; }
    }
}
