/*
 * Models the reply to a LOOBkey CSR request. The header holds the status code, client tag and URL,
 * and the body's SigningRequest holds the CSR text. The CSR stays a plain string, and nothing here
 * decodes or checks it.
 */


namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class RequestLOOBkeyCsrCommandResponse
    {
        public RequestLOOBkeyCsrCommandResponseHeader Header { get; set; }

        public RequestLOOBkeyCsrCommandResponseBody Body { get; set; }
    }

    public class RequestLOOBkeyCsrCommandResponseHeader
    {
        /// <summary>
        /// status code
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// client tag
        /// </summary>
        public string ClientTag { get; set; }

        public string Url { get; set; }
    }

    public class RequestLOOBkeyCsrCommandResponseBody
    {
        public RequestLOOBkeyCsr SigningRequest { get; set; }
    }

    public class RequestLOOBkeyCsr
    {
        public string CSR { get; set; }
    }
}
