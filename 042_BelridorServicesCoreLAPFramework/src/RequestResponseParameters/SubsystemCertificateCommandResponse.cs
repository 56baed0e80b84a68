/*
 * Models two replies about subsystem certificates that share one header shape. The send reply
 * holds a single certificate in its body, while the read reply holds a list of them. Each entry
 * keeps its certificate, href and signed certificate as plain strings, and StatusCode is a raw
 * string that nothing here interprets.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class SubsystemCertificateSendCommandResponse
    {
        public SubsystemCertificateResponseHeader Header { get; set; }

        public SubsystemCertificateSendResponseBody Body { get; set; }
    }

    public class SubsystemCertificateResponseHeader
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

    public class SubsystemCertificate
    {
        public string Certificate { get; set; }

        public string Href { get; set; }

        /// <summary>
        /// Kept as text, and these types neither parse nor check it.
        /// </summary>
        public string SignedCertificate { get; set; }
    }

    public class SubsystemCertificateSendResponseBody
    {
        public SubsystemCertificate Certificate { get; set; }
    }


    public class SubsystemCertificateReadCommandResponse
    {
        public SubsystemCertificateResponseHeader Header { get; set; }

        public SubsystemCertificateReadResponseBody Body { get; set; }
    }

    public class SubsystemCertificateReadResponseBody
    {
        public List<SubsystemCertificate> Certificates { get; set; }
    }
}
