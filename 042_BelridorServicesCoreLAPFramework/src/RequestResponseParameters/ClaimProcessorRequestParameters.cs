/*
 * Holds the certificate bytes for a processor claim request. The constructor stores the array
 * reference as given, and the setter lets it be replaced later.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    internal class ClaimProcessorRequestParameters : IParameters
    {
        /// <summary>
        /// base64 encoded string of a PEM encoded CSR which will act as the client ID for processor
        /// </summary>
        public ClaimProcessorRequestParameters(byte[] certificateBytes)
        {
            Certificate = certificateBytes;
        }

        public byte[] Certificate { get; set; }
    }
}
