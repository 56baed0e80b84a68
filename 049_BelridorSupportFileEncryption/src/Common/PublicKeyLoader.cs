/*
 * Reads the RSA public key that wraps the AES keys from a PEM file embedded in this assembly, and
 * converts it from the BouncyCastle form to .NET RSAParameters. Each read of PublicKey loads and
 * parses the resource again.
 */
using System.Reflection;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace Belridor.SupportFileEncryption.Common
{
    public class PublicKeyLoader
    {
        private const string publicKeyName = "public-key.pem";

        public static RSAParameters PublicKey
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Single throws unless exactly one resource name ends with public-key.pem, so a
                // missing or duplicated key fails here.
                string publicKeyResourceName = assembly.GetManifestResourceNames().Single(str => str.EndsWith(publicKeyName));
                RsaKeyParameters rsaPublicKeyInfo;
                using (Stream resourceStream = assembly.GetManifestResourceStream(publicKeyResourceName)!)
                {
                    using (StreamReader streamReader = new StreamReader(resourceStream))
                    {
                        PemReader pemReader = new PemReader(streamReader);
                        // The cast expects a bare RSA public key; a PEM holding a key pair throws
                        // InvalidCastException.
                        rsaPublicKeyInfo = (RsaKeyParameters)pemReader.ReadObject();
                    }
                }
                return DotNetUtilities.ToRSAParameters(rsaPublicKeyInfo);
            }
        }
    }
}
