/*
 * Carries the public key a bridge returns in a LAP response: where it was read from, its type, and
 * its PEM text, which is the form DataEncrypter takes as its public key.
 */
namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework
{
    ///<summary>
    /// Data structure of PublicKey
    ///</summary>
    public class PublicKey
    {
        /// <summary>
        /// PublicKey constructor
        /// </summary>
        /// <param name="href"></param>
        /// <param name="keyType"></param>
        /// <param name="keyPEM"></param>
        public PublicKey(string href, string keyType, string keyPEM)
        {
            // The property is named href in lower case, and Newtonsoft.Json writes it under that
            // name, unlike the PascalCase names of the other properties.
            this.href = href;
            this.KeyType = keyType;
            this.KeyPEM = keyPEM;
        }

        /// <summary>
        /// HREF of public key
        /// </summary>
        public string href { get; set; }

        /// <summary>
        /// Type of key
        /// </summary>
        public string KeyType { get; set; }

        /// <summary>
        /// Key in PEM format
        /// </summary>
        public string KeyPEM { get; set; }
    }
}
