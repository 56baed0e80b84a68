/*
 * Signs messages and checks signatures with ECDSA over a hash chosen by the SignatureAlgorithm
 * given at construction: SHA384 uses SHA-384 with the P-384 curve, and every other value uses
 * SHA-512 with secp521r1. Signing imports the stored PKCS#8 private key through CNG, signs the
 * digest, and converts the raw r and s halves into a DER SEQUENCE. Verification rebuilds the
 * public key point with BouncyCastle and checks a DER signature over the same digest. Both paths
 * hash with a fresh generator from GetHashGenerator, and failures are logged and reported as null
 * or false rather than thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Belridor.Services.Core.LAPFramework
{
    [BelridorLogging]
    public class MessageEcdsaSignatureAuthority : IDisposable
    {
        /// <summary>
        /// Both curve names are looked up in BouncyCastle's NIST and SEC tables and used only when
        /// verifying; signing takes its curve from the imported key.
        /// </summary>
        private const string EcdsaCurveNameSha384 = "P-384";

        private const string EcdsaCurveNameSha512 = "secp521r1";

        private const string PublicKeyAlgorithm = "ECDSA";

        /// <summary>
        /// The NONE form treats its input as an already computed digest, so the code feeds the
        /// signer the hash, not the message.
        /// </summary>
        private const string SignerAlgorithm = "NONEwithECDSA";

        private readonly SignatureAlgorithm algorithm;

        /// <summary>
        /// PKCS#8 encoded private key; it is cleared on Dispose, after which key import fails and
        /// signing returns null.
        /// </summary>
        private byte[] privateKey;

        protected bool disposed;

        private static ILogger<MessageEcdsaSignatureAuthority> Log => BelridorLogging<MessageEcdsaSignatureAuthority>.Log;

        /// <summary>
        /// Gets the ECDSA Curve
        /// </summary>
        private X9ECParameters EcdsaCurve
        {
            get
            {
                X9ECParameters curve;
                // Must agree with GetHashGenerator: a SHA-384 digest pairs with P-384, and any
                // other value falls to secp521r1 with SHA-512.
                switch (algorithm)
                {
                    case SignatureAlgorithm.SHA384:
                        curve = Org.BouncyCastle.Asn1.Nist.NistNamedCurves.GetByName(EcdsaCurveNameSha384);
                        break;

                    case SignatureAlgorithm.SHA512:
                    default:
                        curve = Org.BouncyCastle.Asn1.Sec.SecNamedCurves.GetByName(EcdsaCurveNameSha512);
                        break;
                }

                return curve;
            }
        }

        public MessageEcdsaSignatureAuthority(byte[] privateKey)
            : this(privateKey, SignatureAlgorithm.SHA384)
        {

        }

        public MessageEcdsaSignatureAuthority(byte[] privateKey, SignatureAlgorithm algorithm)
        {
            this.privateKey = privateKey;
            this.algorithm = algorithm;
        }

        /// <summary>
        /// Signs the hash of the given message and returns the signature in DER encoded format
        /// </summary>
        /// <param name="message">The message to be signed</param>
        /// <returns>The DER encoded signature, or null if signing failed</returns>
        public byte[] GetDerEncodedSignature(string message)
        {
            byte[] derEncodedSignature = null;
            try
            {
                Log.LogDebug("Creating signature of the message: {Message}", message);
                // The import yields a CNG key handle, which is disposed when the block ends.
                using (var privateKeyParameters = CngKey.Import(privateKey, CngKeyBlobFormat.Pkcs8PrivateBlob))
                using (var securityAlgorithm = new ECDsaCng(privateKeyParameters))
                {
                    byte[] hash;
                    using (var generator = GetHashGenerator())
                    {
                        // A null message gives a null hash, so the logging line below throws and
                        // the catch leaves the result null.
                        hash = generator.GetHash(message);
                        Log.LogDebug("Created hash: {Hash} | Length: {Length}", string.Concat(hash.Select(b => b.ToString("X2"))), hash.Length);
                    }

                    // CNG returns r followed by s as equal-length big-endian values (96 bytes for
                    // P-384), while the verifier below expects DER, hence the conversion that
                    // follows.
                    var signature = securityAlgorithm.SignHash(hash);
                    Log.LogDebug("Generated Signature: {Signature}", string.Concat(signature.Select(b => b.ToString("X2"))));
                    derEncodedSignature = GetDerEncodeSignature(signature);
                    Log.LogDebug("Signature in DER encoded format: {DerEncodedSignature} | length: {Length}", string.Concat(derEncodedSignature.Select(b => b.ToString("X2"))), derEncodedSignature.Length);
                }
            }
            catch (Exception ex)
            {
                // Any failure, from key import through encoding, is logged only at debug level and
                // leaves the result null.
                Log.LogDebug("Error in creating signature of the message: {Message} | {ErrorMessage}", message, ex.Message);
            }

            return derEncodedSignature;
        }

        private byte[] GetDerEncodeSignature(byte[] signature)
        {
            // Splits the raw signature in half: for a 96-byte P-384 signature, r is bytes 0 to 47
            // and s is bytes 48 to 95.
            int halfCount = signature.Length / 2;
            var r = signature.Take(halfCount).ToArray();
            var s = signature.Skip(halfCount).Take(halfCount).ToArray();
            using (var ms = new MemoryStream())
            {
                var der = Asn1OutputStream.Create(ms);
                // Sign value 1 reads each half as a positive number, so a half whose first byte is
                // 0x80 or more gets a leading zero in its DER INTEGER instead of turning negative.
                var sigEncode = new Asn1EncodableVector { new DerInteger(new Org.BouncyCastle.Math.BigInteger(1, r)), new DerInteger(new Org.BouncyCastle.Math.BigInteger(1, s)) };
                var sigSequence = new DerSequence(sigEncode);

                // Writes SEQUENCE { INTEGER r, INTEGER s }, the layout the NONEwithECDSA verifier
                // reads.
                der.WriteObject(sigSequence);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Verify the given message and verify it with the supplied signature
        /// </summary>
        /// <param name="message">The message to be verified</param>
        /// <param name="derEncodedSignature">The DER encoded signature to be checked</param>
        /// <param name="publicKey">The encoded public key point</param>
        /// <returns>If the signature is matching with the calculated signature - true. Otherwise false</returns>
        public bool VerifyDerEncodedSignature(string message, byte[] derEncodedSignature, byte[] publicKey)
        {
            Log.LogDebug("Verifying signature of the message: {Message}", message);
            bool verified = false;
            try
            {
                var curve = EcdsaCurve;
                // The domain parameters copy the named curve's generator, order, cofactor and
                // seed, so the decoded point is tied to that curve.
                var domainParams = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H, curve.GetSeed());

                // DecodePoint takes the SEC 1 point encoding, compressed or uncompressed; bytes it
                // cannot decode throw, and the catch turns that into false.
                var publicKeyParameters = new ECPublicKeyParameters(PublicKeyAlgorithm, curve.Curve.DecodePoint(publicKey), domainParams);

                var signer = SignerUtilities.GetSigner(SignerAlgorithm);
                signer.Init(false, publicKeyParameters);

                byte[] hash;
                using (var generator = GetHashGenerator())
                {
                    hash = generator.GetHash(message);
                    Log.LogDebug("Hash used: {Hash}", string.Concat(hash.Select(b => b.ToString("X2"))));
                }

                Log.LogDebug("Public key used: {PublicKey}", string.Concat(publicKey.Select(b => b.ToString("X2"))));
                Log.LogDebug("Signature used: {Signature}", string.Concat(derEncodedSignature.Select(b => b.ToString("X2"))));

                // Only the digest is fed in, matching what SignHash signed on the signing side.
                signer.BlockUpdate(hash, 0, hash.Length);
                verified = signer.VerifySignature(derEncodedSignature);
            }
            catch (Exception exception)
            {
                // An exception, such as a malformed point or signature, is logged as an error and
                // leaves the result false.
                Log.LogError(exception, $"Message: {message} | Signature: {string.Concat(derEncodedSignature.Select(b => b.ToString("X2")))} | Public key: {string.Concat(publicKey.Select(b => b.ToString("X2")))}");
            }

            Log.LogDebug("Signature verified: {IsVerified}", verified ? "Yes" : "No");
            return verified;
        }

        /// <summary>
        /// This method is used to get the hash generator based on the hashing algorithm
        /// </summary>
        /// <returns>The hash generator</returns>
        private HashGeneratorBase GetHashGenerator()
        {
            // Any value other than SHA384 falls through to SHA-512, so an unrecognised algorithm
            // still gets a generator.
            HashGeneratorBase hashGeneratorBase;
            switch (algorithm)
            {
                case SignatureAlgorithm.SHA384:
                    hashGeneratorBase = new Sha384HashGenerator();
                    break;

                case SignatureAlgorithm.SHA512:
                default:
                    hashGeneratorBase = new Sha512HashGenerator();
                    break;
            }

            return hashGeneratorBase;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only drops the reference to the key; the disposed flag makes repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    privateKey = null;
                }

                disposed = true;
            }
        }
    }
}
