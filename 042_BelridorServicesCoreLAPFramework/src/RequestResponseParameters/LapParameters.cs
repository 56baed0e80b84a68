/*
 * Parameters of the LAP authentication, certificate and reverse proxy messages that
 * LocalAssociationProtocolHelper builds. Each constructor stores its values as given.
 */
using System.Collections.Generic;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    /// <summary>
    /// The setters are public, so unlike the Credentials password these values can still be
    /// replaced after construction.
    /// </summary>
    public class AuthenticationRequestParameters : IParameters
    {
        public AuthenticationRequestParameters(WifiProperties wifiProperties, List<int> systemIds)
        {
            WifiProperties = wifiProperties;
            SystemIds = systemIds;
        }

        public WifiProperties WifiProperties { get; set; }

        public List<int> SystemIds { get; set; }
    }

    public class AuthenticationResponseParameters : IParameters
    {
        /// <summary>
        /// The constructor wraps one AuthenticationResponse and accepts null, since no constructor
        /// here checks its arguments.
        /// </summary>
        public AuthenticationResponseParameters(AuthenticationResponse authenticationResponse)
        {
            AuthenticationResponse = authenticationResponse;
        }

        public AuthenticationResponse AuthenticationResponse { get; set; }
    }

    /// <summary>
    /// It takes a single system id, where the authentication request takes a list of them.
    /// </summary>
    public class FetchVueCertificateRequestParameters : IParameters
    {
        public FetchVueCertificateRequestParameters(int systemId)
        {
            SystemId = systemId;
        }

        public int SystemId { get; set; }
    }

    public class FetchVueCertificateResponseParameters : IParameters
    {
        /// <summary>
        /// trustCertificate is optional, so a call that passes only the certificate leaves
        /// TrustCertificate null, and readers should test it before use.
        /// </summary>
        public FetchVueCertificateResponseParameters(byte[] certificate, byte[] trustCertificate = null)
        {
            Certificate = certificate;
            TrustCertificate = trustCertificate;
        }

        public byte[] Certificate { get; set; }

        public byte[] TrustCertificate { get; set; }
    }

    public class FetchReverseProxyResponseParameters : IParameters
    {
        /// <summary>
        /// The port is a plain int with no range check, so 0 or a negative number is kept
        /// unchanged.
        /// </summary>
        public FetchReverseProxyResponseParameters(int reverseProxyPortNumber)
        {
            ReverseProxyPortNumber = reverseProxyPortNumber;
        }

        public int ReverseProxyPortNumber { get; set; }
    }
}
