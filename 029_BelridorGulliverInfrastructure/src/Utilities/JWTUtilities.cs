/*
 * Creates and reads compact JSON Web Tokens and exports a certificate's public key. Signing
 * serializes a fixed ES384 header and the payload with Newtonsoft and base64url-encodes both. It
 * joins them with a dot and appends a base64url ECDSA signature computed with SHA-384. Errors
 * while signing are logged and rethrown.
 */
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate;
using System.Text;
using Newtonsoft.Json;
using Org.BouncyCastle.Security;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.Utilities;

[BelridorLoggingAttribute]
public static partial class JWTUtilities
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    public static string CreateES384SignedJWT(object payload, byte[] privateKey)
    {
        try
        {
            var definedHeader = new
            {
                alg = "ES384",
                typ = "JWT"
            };
            var jsonHeader = JsonConvert.SerializeObject(definedHeader, Formatting.None);
            var jsonPayload = JsonConvert.SerializeObject(payload, Newtonsoft.Json.Formatting.None);
            // The key bytes must be a PKCS#8 private key blob; any other format makes Import
            // throw, which is logged below.
            using CngKey privateCNGKey = CngKey.Import(privateKey, CngKeyBlobFormat.Pkcs8PrivateBlob);
            string signedJwt;
            using (ECDsaCng signingAlgo = new ECDsaCng(privateCNGKey))
            {
                signingAlgo.HashAlgorithm = new CngAlgorithm("SHA384");
                string headerAndPayload = string.Format("{0}.{1}", Base64UrlEncode(Encoding.UTF8.GetBytes(jsonHeader)), Base64UrlEncode(Encoding.UTF8.GetBytes(jsonPayload)));
                // ECDsaCng returns the signature as r and s concatenated, the raw form JWS expects
                // for ES384, not DER.
                byte[] signature = signingAlgo.SignData(Encoding.UTF8.GetBytes(headerAndPayload));
                signedJwt = string.Format("{0}.{1}", headerAndPayload, Base64UrlEncode(signature));
            }
            return signedJwt;
        }
        catch (Exception exp)
        {
            Log.LogError(exp, "Exception occurred while generating JWT");
            throw;
        }
    }

    private static string Base64UrlEncode(byte[] input)
    {
        // Base64url without padding: "+" and "/" become "-" and "_", and trailing "=" is dropped.
        return Convert.ToBase64String(input)
        .Replace('+', '-')
        .Replace('/', '_')
        .Replace("=", "");
    }
    public static string ExportSubjectPublicKeyInfo(X509Certificate x509Cert)
    {
        // Converts the .NET certificate to a BouncyCastle one and returns its DER-encoded
        // SubjectPublicKeyInfo as standard base64.
        var x509PublicCert = DotNetUtilities.FromX509Certificate(x509Cert);
        var publicKeyCollection = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(x509PublicCert.GetPublicKey());
        return Convert.ToBase64String(publicKeyCollection.GetDerEncoded());
    }

    public static T GetPayload<T>(this string jwt)
    {
        var handler = new JwtSecurityTokenHandler();
        // ReadJwtToken only parses the token and does not check the signature; a malformed string
        // makes it throw.
        var jwtEntity = handler.ReadJwtToken(jwt);
        var jsonPayload = jwtEntity.Payload.SerializeToJson();
        var payloadEntity = JsonConvert.DeserializeObject<T>(jsonPayload);
        return payloadEntity;
    }
}
