/*
 * Holds the optional body of a LAP message, which carries only the bridge's public key and is
 * filled when a response is read from JSON.
 */
namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
    /// <summary>
    /// HTTP Body (optional) of LAP request or response
    /// </summary>
    public class Body
    {
        /// <summary>
        /// Body constructor
        /// </summary>
        /// <param name="publicKey"></param>
        public Body(PublicKey publicKey)
        {
            // The type has no parameterless constructor, so Newtonsoft.Json builds it through this
            // one when reading a response.
            this.PublicKey = publicKey;
        }

        /// <summary>
        /// Public key for connect bridge
        /// </summary>
        public PublicKey PublicKey { get; set; }
    }
}
