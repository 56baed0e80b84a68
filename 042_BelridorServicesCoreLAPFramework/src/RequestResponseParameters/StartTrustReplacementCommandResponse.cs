/*
 * Models the reply that starts a trust replacement session. The header holds the status, client
 * tag and content type. The body's session holds its href and a LOOBK entry with a CSR string.
 * None of these types derives from a response base class, so none has a ResponseType or an IsValid
 * check.
 */

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class StartTrustReplacementCommandResponse
    {
        public StartTrustReplacementResponseHeader Header { get; set; }

        public StartTrustReplacementResponseBody Body { get; set; }
    }

    public class StartTrustReplacementResponseHeader
    {
        /// <summary>
        /// status code
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// client tag
        /// </summary>
        public string ClientTag { get; set; }

        public string ContentType { get; set; }
    }

    public class StartTrustReplacementResponseBody
    {
        public TrustReplacementSession TrustReplacementSession { get; set; }
    }

    public class TrustReplacementSession
    {
        public string Href { get; set; }

        public TrustReplacementLoobKey LOOBK { get; set; }
    }

    public class TrustReplacementLoobKey
    {
        public string CSR { get; set; }

    }
}
