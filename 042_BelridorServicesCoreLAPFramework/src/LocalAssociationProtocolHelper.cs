/*
 * Builds each protocol message as a LapRequestOrResponse, with one factory per command filling the
 * header and body. It also turns a message into newline-terminated JSON and parses JSON back into
 * a message. Requests put a null status code in the header, which the shared settings drop, while
 * most responses carry the text of HttpStatusCode.OK. The factories only wrap the given values in
 * the matching parameter type and do no validation. A caller builds a message here, sends the
 * string from GetJsonStringWithNewLine, and reads a reply through SerializeLapResponse.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Belridor.Services.Core.LAPFramework.Enums;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    using System.Collections.Generic;

    using Belridor.Services.Core.LAPFramework.RequestResponseParameters;

    public static class LocalAssociationProtocolHelper
    {
        /// <summary>
        /// Used for all serialization here: null members are left out, enums are written by name
        /// (for example "Authenticate" rather than a number), and no type metadata is added. The
        /// field is public and mutable, so changing it changes every message written afterwards.
        /// </summary>
        public static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                Converters = new List<JsonConverter>() { new Newtonsoft.Json.Converters.StringEnumConverter() },
                TypeNameHandling = TypeNameHandling.None
            };

        /// <summary>
        /// Nests the password inside Credentials and WifiProperties and sends it with the list of
        /// system ids to authenticate against.
        /// </summary>
        public static LapRequestOrResponse CreateAuthenticationRequest(List<int> systemIds, string password)
        {
            var header = new Header(null);
            var body = new Body(
                CommandType.Authenticate,
                new AuthenticationRequestParameters(
                    new WifiProperties(new Credentials(password)),
                    systemIds));

            return new LapRequestOrResponse(header, body);
        }

        public static LapRequestOrResponse CreateAuthenticationResponse(AuthenticationResponse authenticationResponse)
        {
            // HttpStatusCode.OK.ToString() yields the enum name "OK", not the number.
            var header = new Header(HttpStatusCode.OK.ToString());
            var body = new Body(CommandType.Authenticate, new AuthenticationResponseParameters(authenticationResponse));

            return new LapRequestOrResponse(header, body);
        }

        public static LapRequestOrResponse CreateFetchCertificateRequest(int systemId)
        {
            var header = new Header(null);
            var body = new Body(
                CommandType.FetchCertificate,
                new FetchVueCertificateRequestParameters(systemId));

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// Asks for the reverse proxy port of one system; the id travels in the same parameter type
        /// that certificate requests use.
        /// </summary>
        public static LapRequestOrResponse CreateFetchReverseProxyPortNumberRequest(int systemId)
        {
            var header = new Header(null);
            var body = new Body(
                CommandType.FetchReverseProxyPortNumber,
                new FetchVueCertificateRequestParameters(systemId));

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// Sends the certificate as PFX bytes exported without a password; a null certificate
        /// throws before any message is built.
        /// </summary>
        public static LapRequestOrResponse CreateClaimProcessorRequest(X509Certificate certificate)
        {
            var header = new Header(null);
            var body = new Body(
                CommandType.ClaimProcessor,
                new ClaimProcessorRequestParameters(certificate.Export(X509ContentType.Pfx)));

            return new LapRequestOrResponse(header, body);
        }

        public static LapRequestOrResponse CreateFetchReverseProxyPortNumberResponse(int reverseProxyPortNumber)
        {
            // Unlike the other responses, this one leaves the header status null, so no status
            // code is written.
            var header = new Header(null);
            var body = new Body(CommandType.FetchReverseProxyPortNumber, new FetchReverseProxyResponseParameters(reverseProxyPortNumber));

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// Overload with no system id, which asks for a certificate with empty parameters.
        /// </summary>
        public static LapRequestOrResponse CreateFetchCertificateRequest()
        {
            var header = new Header(null);
            var body = new Body(
                CommandType.FetchCertificate,
                new FetchCertificateRequestParameter());

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// Carries the certificate bytes, their password and the authority certificate bytes
        /// together in one response body.
        /// </summary>
        public static LapRequestOrResponse CreateFetchGatewayCertificateResponse(byte[] certificateBytes, string password, byte[] commonAuthorityBytes)
        {
            var header = new Header(HttpStatusCode.OK.ToString());
            var body = new Body(CommandType.FetchCertificate, new FetchCertificateResponseParameters(certificateBytes, password, commonAuthorityBytes));

            return new LapRequestOrResponse(header, body);
        }

        public static LapRequestOrResponse CreateFetchCertificateResponse(byte[] vueCertificateData, byte[] trustCertificateData)
        {
            var header = new Header(HttpStatusCode.OK.ToString());
            var body = new Body(
                CommandType.FetchCertificate,
                new FetchVueCertificateResponseParameters(vueCertificateData, trustCertificateData));

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// Overload that sends only the certificate data, without trust certificate data.
        /// </summary>
        public static LapRequestOrResponse CreateFetchCertificateResponse(byte[] vueCertificateData)
        {
            var header = new Header(HttpStatusCode.OK.ToString());
            var body = new Body(
                CommandType.FetchCertificate,
                new FetchVueCertificateResponseParameters(vueCertificateData));

            return new LapRequestOrResponse(header, body);
        }

        /// <summary>
        /// This method is used to serialize the string into a LAP response object
        /// </summary>
        /// <param name="lapResponseString">LAP protocol response in string format</param>
        /// <returns>Returns the serialized object of LAP protocol 
        /// response</returns>
        public static LapRequestOrResponse SerializeLapResponse(string lapResponseString)
        {
            // Parsing uses the Newtonsoft defaults rather than the shared settings; the
            // two-argument constructor receives the Header and Body values, matched by parameter
            // name.
            var lapResponse = JsonConvert.DeserializeObject<LapRequestOrResponse>(lapResponseString);
            return lapResponse;
        }

        /// <summary>
        /// This method takes lap request or response object and returns the string
        /// </summary>
        /// <param name="lapRequestOrResponse">The LAP Request or Response object</param>
        /// <returns>The json string with \r\n termination to indicate the end of the response</returns>
        public static string GetJsonStringWithNewLine(LapRequestOrResponse lapRequestOrResponse)
        {
            // With default formatting the JSON stays on one line, so the appended terminator is
            // the only line break and marks where the message ends.
            var response = JsonConvert.SerializeObject(lapRequestOrResponse, JsonSerializerSettings);
            return $"{response}\r\n"; //LAP Specification documentation mentions \n but SCI has a protocol to return empty line as termination character
        }
    }
}
