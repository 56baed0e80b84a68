/*
 * Produces certificates with BouncyCastle and hands them back as .NET X509Certificate2 objects.
 * The two generate paths build a key pair and sign a self-signed certificate whose issuer and
 * subject both come from an X509CertificateIssuerInfo. They then pack the certificate with its
 * private key through an in-memory PKCS#12 store, and the elliptic-curve path also returns the key
 * as DER-encoded PKCS#8 bytes. SignCertificate reads a PEM certificate request and an issuer key
 * in that DER form, and issues a certificate whose issuer attributes follow the order of a given
 * name. The remaining methods convert certificates and RSA keys to and from PEM, and sign text
 * with ECDSA.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using Belridor.Gulliver.CoreInfrastructure.Logging;

using Microsoft.Extensions.Logging;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using System.IO;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;

/// <summary>
///  X509 Certificate Builder helper class.
/// </summary>
[BelridorLogging]
public static partial class X509CertificateBuilder
{
    private class LogT { }
    /// <summary> specifies the CertBegin. <c> CertBegin = "-----BEGIN CERTIFICATE-----" </c></summary>
    private const string CertBegin = "-----BEGIN CERTIFICATE-----";

    /// <summary> specifies the CertEnd. <c> CertEnd = "-----END CERTIFICATE-----" </c></summary>
    private const string CertEnd = "-----END CERTIFICATE-----";

    /// <summary> specifies the WhiteList Verification Required Extension ID. <c> WhiteListVerificationRequiredExtensionID = "1.3.6.1.4.1.40073.1.9" </c></summary>
    // This extension is to check against white list: '''If one entry was returned and its status was WLS_CERT_INSTALL_REQUEST_USER_CONSENT_REQUIRED, an attempt to request and install a certificate with the same serial number must cause the Cloud Sub to set CommunicationState_t to Restricted, and not do anything else. This could be interpreted as an attempt to masquerade as a Sub already associated with a Cloud Sub or Customer Login. The black list might matter here, or the Cloud Sub might have another reason for preventing a connection to a sub that was not whitelisted.'''
    private const string WhiteListVerificationRequiredExtensionID = "1.3.6.1.4.1.40073.1.9";

    /// <summary> specifies the WhiteList Sign Extended KeyUsage ID. <c> WhiteListSignExtendedKeyUsageID = "1.3.6.1.4.1.40073.1.10" </c></summary>
    // LOOM 3440: This extension is to store MSS White List ID received from MSS, so as to affix them into SubSystem certificate
    private const string WhiteListSignExtendedKeyUsageID = "1.3.6.1.4.1.40073.1.10";

    /// <summary> The ECDsa with SHA384 algorithm identifier.</summary>
    private static readonly string ECDsaWithSha384Algo = X9ObjectIdentifiers.ECDsaWithSha384.ToString();

    /// <summary>Logger instance.</summary>
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    /// <summary> generates the x509 certificate using rsa algorithm.</summary>
    /// <param name="issuerInfo"> Information of certificate issuer.</param>
    /// <param name="keyLength"> The key length.</param>
    /// <returns>The <see cref="X509Certificate2"/>.</returns>
    public static X509Certificate2 GenerateCertificateUsingRSAlgorithm(X509CertificateIssuerInfo issuerInfo, int keyLength)
    {
        // Stays null if any step throws, because the exception is logged and swallowed, so callers
        // get null rather than an exception on failure.
        X509Certificate2 certificate = null;
        try
        {
            // The key length goes to the generator as the RSA modulus size in bits, for example
            // 2048.
            AsymmetricCipherKeyPair ecKeyPair = GenerateRsaKeyPair(keyLength);
            // The certificate is signed with SHA-512 with RSA by the same private key whose public
            // half it carries, which makes it self-signed.
            ISignatureFactory signatureFactory = new Asn1SignatureFactory(PkcsObjectIdentifiers.Sha512WithRsaEncryption.ToString(), ecKeyPair.Private);

            certificate = GenerateCertificate(issuerInfo, ecKeyPair, signatureFactory);
        }
        catch (Exception generateCertificateException)
        {
            Log.LogError(generateCertificateException, "Error in creating certificate");
        }

        return certificate;
    }

    /// <summary> generates the certificate using rsa algorithm.</summary>
    /// <param name="keyLength"> The key length.</param>
    /// <returns>The <see cref="X509Certificate2"/>.</returns>
    public static X509Certificate2 GenerateCertificateUsingRSAlgorithm(int keyLength)
    {
        // A default issuer info supplies the default names, a fresh random serial and an expiry
        // 100 years from now.
        X509CertificateIssuerInfo issuerInfo = new X509CertificateIssuerInfo();
        return GenerateCertificateUsingRSAlgorithm(issuerInfo, keyLength);
    }

    /// <summary> generates the certificate using ECDS algorithm.</summary>
    /// <param name="issuerInfo"> The X509 Certificate Issuer Info.</param>
    /// <param name="keyLength"> The key length.</param>
    /// <returns>The key value pair.</returns>
    public static KeyValuePair<X509Certificate2, byte[]> GenerateCertificateUsingECDSAlgorithm(X509CertificateIssuerInfo issuerInfo, int keyLength)
    {
        // Both results stay null if generation fails; if only the key encoding fails, the
        // certificate is returned with a null key.
        X509Certificate2 certificate = null;
        byte[] certificatePrivateKey = null;
        try
        {
            // The requested length is the only curve parameter given, so the generator picks the
            // curve for that size, for example 256 or 384.
            AsymmetricCipherKeyPair subjectKeyPair = GenerateECKeyPair(keyLength);
            // Signed with ECDSA and SHA-384 by the key it certifies.
            ISignatureFactory signatureFactory = new Asn1SignatureFactory(ECDsaWithSha384Algo, subjectKeyPair.Private);

            certificate = GenerateCertificate(issuerInfo, subjectKeyPair, signatureFactory);

            // Get the PrivateKeyInfo structure that contains the private key.
            PrivateKeyInfo certificatePrivateKeyInfo = PrivateKeyInfoFactory.CreatePrivateKeyInfo(subjectKeyPair.Private);

            // Get a Der encoded version of the structure.
            certificatePrivateKey = certificatePrivateKeyInfo.GetDerEncoded();
        }
        catch (Exception generateCertificateException)
        {
            Log.LogError(generateCertificateException, "Error in creating certificate");
        }

        // The key bytes are in the DER form that SignCertificate and SignTextUsingECDsa read back
        // through PrivateKeyFactory.
        return new KeyValuePair<X509Certificate2, byte[]>(certificate, certificatePrivateKey);
    }

    /// <summary> generates the certificate using ECDS algorithm.</summary>
    /// <param name="keyLength"> The key length.</param>
    /// <returns>The key value pair.</returns>
    public static KeyValuePair<X509Certificate2, byte[]> GenerateCertificateUsingECDSAlgorithm(int keyLength)
    {
        X509CertificateIssuerInfo issuerInfo = new X509CertificateIssuerInfo();
        return GenerateCertificateUsingECDSAlgorithm(issuerInfo, keyLength);
    }

    /// <summary> Gets the PEM Format Private Key.</summary>
    /// <param name="privateKeyAlgorithm"> The private key algorithm.</param>
    /// <returns>The PEM Format PrivateKey.</returns>
    public static byte[] GetPemFormattedPrivateKey(AsymmetricAlgorithm privateKeyAlgorithm)
    {
        byte[] privateKeyPemFormatted = null;

        try
        {
            // The Subsystem private key in bouncycastle formatted and reading the private key as RSAParameters not supporting in Refrence DLL, it is throwing exception, so using AsymmetricKeyParameter.
            AsymmetricCipherKeyPair rsaKeyPair = DotNetUtilities.GetRsaKeyPair(privateKeyAlgorithm as RSA);

            // PemWriter writes the key as text into this in-memory writer, and closing it flushes
            // the PEM block before the text is read.
            TextWriter textWriter = new StringWriter();
            PemWriter pemWriter = new PemWriter(textWriter);
            pemWriter.WriteObject(rsaKeyPair.Private);
            pemWriter.Writer.Close();

            Log.LogDebug("Generated PEM format Private Key");
            // The PEM text is returned as ASCII bytes; on any failure the error is logged and null
            // is returned.
            privateKeyPemFormatted = Encoding.ASCII.GetBytes(textWriter.ToString());
        }
        catch (Exception generatePemKeyException)
        {
            Log.LogError(generatePemKeyException, "Error in creating PEM formatted Private key from Subsystem Certificate");
        }

        return privateKeyPemFormatted;
    }

    /// <summary> gets the pem formatted cert.</summary>
    /// <param name="certificate"> The certificate.</param>
    /// <returns>The <see cref="string"/>.</returns>
    public static string GetPemFormattedCert(this X509Certificate2 certificate)
    {
        // Builds the PEM layout of header line, base64 body wrapped by WriteCertificateBytes, and
        // footer line.
        StringWriter stringWriter = new StringWriter();
        stringWriter.WriteLine(CertBegin);
        // Only the DER certificate is exported, never a private key.
        WriteCertificateBytes(Base64.Encode(certificate.Export(X509ContentType.Cert)), stringWriter);
        stringWriter.WriteLine(CertEnd);

        return stringWriter.ToString();
    }

    /// <summary> gets the x509 certificate 2.</summary>
    /// <param name="pemFormattedCert"> The PEM format certificate content.</param>
    /// <returns>The <see cref="X509Certificate2"/> which create certificate object from PEM certificate content.</returns>
    public static X509Certificate2 GetX509Certificate2(string pemFormattedCert)
    {
        // After the markers are removed, Convert.FromBase64String ignores the remaining line
        // breaks. CreateNewX509Certificate then decides whether the bytes are a plain certificate
        // or a PKCS#12 bundle.
        return CreateNewX509Certificate(Convert.FromBase64String(pemFormattedCert.Replace(CertBegin, string.Empty).Replace(CertEnd, string.Empty)));
    }

    /// <summary> Sign the Certificate.</summary>
    /// <param name="subSystemCertificateIssuerName"> The X509 Distinguished Name of SubSystem Certificate Issuer.</param>
    /// <param name="csrText"> The CSR Text.</param>
    /// <param name="privateKey"> The Private Key.</param>
    /// <param name="certificateType">The Certificate Type.</param>
    /// <returns>The <see cref="X509Certificate2"/>.</returns>
    public static X509Certificate2 SignCertificate(X500DistinguishedName subSystemCertificateIssuerName, string csrText, byte[] privateKey, CertificateType certificateType)
    {
        // Reading the CertificateSigningRequest (CSR) - Request for signing to Generate the Certificate.
        Pkcs10CertificationRequest csr = (Pkcs10CertificationRequest)new PemReader(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(csrText)))).ReadObject();

        // Generating the X509CertificateV3 format from Certificate Signing Request.
        X509V3CertificateGenerator x509CertGenerator = new X509V3CertificateGenerator();
        // A fresh default issuer info provides the issuer attribute values, a new random serial
        // number and the validity window; only the attribute order comes from
        // subSystemCertificateIssuerName.
        X509CertificateIssuerInfo issuerInfo = new X509CertificateIssuerInfo();

        // X509 Distinguished Name for the SubCloudSub Certificate Issuer needs to be ordered in the same sequence issued.
        X509Name issuerName = GetX509DistinguishedNameWithSameOrdering(issuerInfo, subSystemCertificateIssuerName);

        // Adding extra distringuished name validation, we need to follow order... validation failing if orderes is violated
        x509CertGenerator.SetIssuerDN(issuerName);
        // Reading SerialNumber creates the serial on first access and caches it on this issuer
        // info.
        x509CertGenerator.SetSerialNumber(issuerInfo.SerialNumber);

        // The subject is copied from the request unchanged.
        x509CertGenerator.SetSubjectDN(csr.GetCertificationRequestInfo().Subject);

        // Validity runs from the fixed StartDate to 100 years after the issuer info above was
        // created.
        x509CertGenerator.SetNotAfter(issuerInfo.ExpiryDate);
        x509CertGenerator.SetNotBefore(issuerInfo.StartDate);

        // Set signed certificate's public key.
        ECPublicKeyParameters compressedPublicKey = csr.GetPublicKey() as ECPublicKeyParameters;
        // The request's key is taken as an EC public key, matching the EC signer used below.
        x509CertGenerator.SetPublicKey(compressedPublicKey);

        // Add extra extension attributes.
        AddCustomExtensionsForCertificate(x509CertGenerator, certificateType);
        // A path length of 4 marks the issued certificate as a CA that may have up to four more CA
        // levels below it.
        x509CertGenerator.AddExtension(X509Extensions.BasicConstraints.Id, true, new BasicConstraints(4));

        // Signed certificate signed using signature factory.
        ECPrivateKeyParameters signerPrivateKey = (ECPrivateKeyParameters)PrivateKeyFactory.CreateKey(privateKey);

        // As per SubCloudSub architecture - ECDsa With SHA512
        ISignatureFactory signatureFactory = new Asn1SignatureFactory(X9ObjectIdentifiers.ECDsaWithSha512.ToString(), signerPrivateKey);

        // The BouncyCastle certificate is converted to .NET, exported as DER and reloaded, so the
        // result holds only the public certificate and no private key.
        return X509CertificateLoader.LoadCertificate(DotNetUtilities.ToX509Certificate(x509CertGenerator.Generate(signatureFactory)).Export(X509ContentType.Cert, string.Empty));
    }

    /// <summary> Sign text using ECDsa.</summary>
    /// <param name="textToSign"> The certificate content to sign.</param>
    /// <param name="privateKey"> The private key.</param>
    /// <returns>Certificate content Sign with Subsystem PrivateKey.</returns>
    public static string SignTextUsingECDsa(string textToSign, byte[] privateKey)
    {
        // Errors are logged together with the text being signed and then rethrown, unlike the
        // generate methods, which return null.
        try
        {
            // privateKey must be DER PKCS#8 bytes such as those
            // GenerateCertificateUsingECDsaAlgorithm returns; a key that is not EC fails the cast
            // with InvalidCastException.
            ECPrivateKeyParameters signerPrivateKey = (ECPrivateKeyParameters)PrivateKeyFactory.CreateKey(privateKey);
            // The text is signed as UTF-8 bytes, so a verifier must encode it the same way.
            byte[] certificateTextBytes = Encoding.UTF8.GetBytes(textToSign);
            // ECDSA with SHA-384, the same algorithm used to self-sign the EC certificates here.
            ISigner signer = SignerUtilities.GetSigner(ECDsaWithSha384Algo);
            signer.Init(true, signerPrivateKey);
            signer.BlockUpdate(certificateTextBytes, 0, certificateTextBytes.Length);
            byte[] signature = signer.GenerateSignature();
            // The raw signature bytes are returned as a base64 string.
            return Convert.ToBase64String(signature);
        }
        catch (Exception signingTextException)
        {
            Log.LogError(signingTextException, "Error in signing text: " + textToSign);
            throw;
        }
    }

    /// <summary> creates the new x509 certificate.</summary>
    /// <param name="certificateData"> The certificate data.</param>
    /// <returns>The <see cref="X509Certificate2"/>.</returns>
    public static X509Certificate2 CreateNewX509Certificate(byte[] certificateData)
    {
        // The format is detected from the bytes. Plain certificate data loads as a public
        // certificate, PKCS#12 data loads with an empty password, and anything else throws
        // NotSupportedException.
        X509ContentType contentType = X509Certificate2.GetCertContentType(certificateData);
        return contentType switch
        {
            X509ContentType.Cert => X509CertificateLoader.LoadCertificate(certificateData),
            X509ContentType.Pkcs12 => X509CertificateLoader.LoadPkcs12(certificateData, string.Empty, X509KeyStorageFlags.DefaultKeySet),
            _ => throw new NotSupportedException($"Certificate content type '{contentType}' is not supported."),
        };
    }

    /// <summary> Retrieves the distinguished names in their certificate order.</summary>
    /// <param name="subSystemCertificateIssuerName">The connected subsystem Certificate Object.</param>
    /// <returns>Ordered array list of distinguished name parameters identifier elements.</returns>
    /// <remarks> The DN object is ordered : C,ST,L,O,CN  </remarks>
    private static List<DerObjectIdentifier> GetDistinguishedNamesOrdering(X500DistinguishedName subSystemCertificateIssuerName)
    {
        // Decode with UseNewLines gives one attribute per line, such as CN=Name, and splitting at
        // = keeps only the label before the first =, here CN.
        IEnumerable<string> distinguishedNames = subSystemCertificateIssuerName
            .Decode(X500DistinguishedNameFlags.UseNewLines)
            .Split(Environment.NewLine)
            .Select(name => name.Split("=")[0]);

        // Each recognized label adds its identifier once per occurrence, so a repeated label
        // appears twice in the ordering.
        List<DerObjectIdentifier> distinguishedNameOrder = new List<DerObjectIdentifier>();
        foreach (string distinguishedName in distinguishedNames)
        {
            // Labels are matched as .NET writes them, so state arrives as S and is mapped to ST;
            // any other label is dropped, and that attribute is left out of the issuer name.
            switch (distinguishedName)
            {
                case "CN":
                    distinguishedNameOrder.Add(X509Name.CN);
                    break;
                case "O":
                    distinguishedNameOrder.Add(X509Name.O);
                    break;
                case "L":
                    distinguishedNameOrder.Add(X509Name.L);
                    break;
                case "S":
                    distinguishedNameOrder.Add(X509Name.ST);
                    break;
                case "C":
                    distinguishedNameOrder.Add(X509Name.C);
                    break;
                default:
                    break;
            }
        }

        // The order of this list decides the order of the attributes in the X509Name built from
        // it.
        return distinguishedNameOrder;
    }

    /// <summary> adds the custom extensions for certificate.</summary>
    /// <param name="certGenerator"> The X509 certificate generator.</param>
    /// <param name="certificateType">The certificate Type.</param>
    private static void AddCustomExtensionsForCertificate(X509V3CertificateGenerator certGenerator, CertificateType certificateType)
    {
        // Only the two listed types get extensions; any other type leaves the certificate without
        // key usage extensions.
        switch (certificateType)
        {
            // The private whitelist extension is marked critical, so a verifier that does not
            // understand its identifier must reject the certificate.
            case CertificateType.SubLoobK:

                // Node side verification to throw exception, if this flag is found true, following error "SubSystem Certificate object is not valid, Please check the Subsystem certificate in your Gulliver settings file" is observed or the communication with subsytem fails.
                certGenerator.AddExtension(new DerObjectIdentifier(WhiteListVerificationRequiredExtensionID), true, Org.BouncyCastle.Asn1.DerBoolean.True);

                // Node side verification to throw exception - 1) KeyUsage -> 166 (DigitalSignature + KeyEncipherment + CrlSign + KeyCertSign)
                certGenerator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature + KeyUsage.KeyEncipherment + KeyUsage.CrlSign + KeyUsage.KeyCertSign));
                break;

            // The extended key usage lists the whitelist identifier alongside client
            // authentication, and both extensions in this case are critical.
            case CertificateType.SubCloudSub:
                // Add the extended key usage extension for the Client Auth, which is required for client machine to authenticate with Azure IoT Hub Service certificate (Azure IoT DevKit)
                DerObjectIdentifier mssWhitelistID = new DerObjectIdentifier(WhiteListSignExtendedKeyUsageID);

                certGenerator.AddExtension(
                    X509Extensions.ExtendedKeyUsage.Id,
                    true,
                    new ExtendedKeyUsage(new DerObjectIdentifier[]
                    {
                        DerObjectIdentifier.GetInstance(mssWhitelistID),
                        KeyPurposeID.IdKPClientAuth,
                    }));

                // Add the key usage extension for the Client Auth, which is required for client machine to authenticate with Azure IoT Hub Service certificate (Azure IoT DevKit) SubCloudSub-KeyUsage -> 134 (DigitalSignature + KeyCertSign + CrlSign).
                certGenerator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature + KeyUsage.KeyCertSign + KeyUsage.CrlSign));
                break;
            default:
                break;
        }
    }

    /// <summary> generates the rsa key pair.</summary>
    /// <param name="length"> The length.</param>
    /// <returns>The asymmetric cipher key pair.</returns>
    private static AsymmetricCipherKeyPair GenerateRsaKeyPair(int length)
    {
        // A new SecureRandom per call seeds the generator, and length is the modulus size in bits.
        SecureRandom random = new SecureRandom();
        KeyGenerationParameters keyGenerationParameters = new KeyGenerationParameters(random, length);
        RsaKeyPairGenerator keyPairGenerator = new RsaKeyPairGenerator();
        keyPairGenerator.Init(keyGenerationParameters);

        return keyPairGenerator.GenerateKeyPair();
    }

    /// <summary> generates the ec key pair.</summary>
    /// <param name="length"> The length.</param>
    /// <returns>The asymmetric cipher key pair.</returns>
    private static AsymmetricCipherKeyPair GenerateECKeyPair(int length)
    {
        // length is passed only as the key strength in bits, with a new SecureRandom per call.
        SecureRandom random = new SecureRandom();
        KeyGenerationParameters keyGenerationParameters = new KeyGenerationParameters(random, length);
        ECKeyPairGenerator keyPairGenerator = new ECKeyPairGenerator();
        keyPairGenerator.Init(keyGenerationParameters);

        return keyPairGenerator.GenerateKeyPair();
    }

    /// <summary> gets the x509 distinguished name.</summary>
    /// <param name="issuerInfo"> The issuer Info.</param>
    /// <returns>The <see cref="X509Name"/>.</returns>
    private static X509Name GetX509DistinguishedName(X509CertificateIssuerInfo issuerInfo)
    {
        // Values come from the issuer info, keyed by attribute identifier.
        IDictionary<DerObjectIdentifier, string> issuerDNDetails = GetX509CertificateIssuerInfo(issuerInfo);
        // The fixed order C, ST, L, O, CN is used for the self-signed certificates, unlike
        // SignCertificate, which copies the order of an existing name.
        X509Name issuerName = new X509Name(
            new List<DerObjectIdentifier>
            {
                X509Name.C,
                X509Name.ST,
                X509Name.L,
                X509Name.O,
                X509Name.CN,
            },
            issuerDNDetails);
        return issuerName;
    }

    /// <summary> gets the x509 distinguished name in same order.</summary>
    /// <param name="issuerInfo">The issuer Info.</param>
    /// <param name="subSystemCertificateIssuerName"> The connected subsystem Certificate Object.</param>
    /// <remarks> Required for SubCloudSub connection when issuer name ordering is violated, returns DN with same order as issued.</remarks>
    /// <returns>The <see cref="X509Name"/>. as per issued ordered DN. </returns>
    private static X509Name GetX509DistinguishedNameWithSameOrdering(X509CertificateIssuerInfo issuerInfo, X500DistinguishedName subSystemCertificateIssuerName)
    {
        // Uses the same attribute values as GetX509DistinguishedName, but only the attributes
        // found in the given name, and in that name's order.
        IDictionary<DerObjectIdentifier, string> issuerDNDetails = GetX509CertificateIssuerInfo(issuerInfo);
        X509Name issuerName = new X509Name(
            GetDistinguishedNamesOrdering(subSystemCertificateIssuerName),
            issuerDNDetails);
        return issuerName;
    }

    /// <summary> gets the x509 certificate issuer info.</summary>
    /// <param name="issuerInfo"> The issue info.</param>
    /// <returns>The <see cref="IDictionary"/>.</returns>
    private static IDictionary<DerObjectIdentifier, string> GetX509CertificateIssuerInfo(X509CertificateIssuerInfo issuerInfo)
    {
        // Keys are BouncyCastle attribute identifiers, so X509Name can look up each value while it
        // walks its ordering list.
        Dictionary<DerObjectIdentifier, string> issuerDNDetails = new Dictionary<DerObjectIdentifier, string>();
        issuerDNDetails.Add(X509Name.CN, issuerInfo.CommonName);
        issuerDNDetails.Add(X509Name.O, issuerInfo.OrganizationName);
        issuerDNDetails.Add(X509Name.L, issuerInfo.LocalityName);
        issuerDNDetails.Add(X509Name.ST, issuerInfo.StateName);
        issuerDNDetails.Add(X509Name.C, issuerInfo.CountryName);
        return issuerDNDetails;
    }

    /// <summary> generates the certificate.</summary>
    /// <param name="issuerInfo"> The issuer info.</param>
    /// <param name="ecKeyPair"> EC key pair for generating the X509 certificate.</param>
    /// <param name="signatureFactory"> The signature Factory.</param>
    /// <returns>The <see cref="X509Certificate2"/>. which generates certificate with PFX format.</returns>
    private static X509Certificate2 GenerateCertificate(X509CertificateIssuerInfo issuerInfo, AsymmetricCipherKeyPair ecKeyPair, ISignatureFactory signatureFactory)
    {
        // Issuer and subject are the same name, so the certificate is self-signed by the key pair
        // it carries.
        X509Name issuerName = GetX509DistinguishedName(issuerInfo);

        // X509V3CertificateGenerator is used to generate the CA certificate in PFX format.
        X509V3CertificateGenerator certGenerator = new X509V3CertificateGenerator();
        certGenerator.SetIssuerDN(issuerName);
        certGenerator.SetSubjectDN(issuerName);

        // Reusing one issuer info object gives the same cached serial on every certificate built
        // from it.
        certGenerator.SetSerialNumber(issuerInfo.SerialNumber);

        certGenerator.SetNotAfter(issuerInfo.ExpiryDate);
        certGenerator.SetNotBefore(issuerInfo.StartDate);
        certGenerator.SetPublicKey(ecKeyPair.Public);

        // Add the extended key usage extension for the Client Auth, which is required for client machine to authenticate with Azure IoT Hub Service certificate (Azure IoT DevKit)
        DerObjectIdentifier mssWhitelistID = new DerObjectIdentifier(WhiteListSignExtendedKeyUsageID);

#pragma warning disable CS0618 // Type or member is obsolete
        // The extended key usage is non-critical here, whereas the certificates from
        // SignCertificate mark it critical.
        certGenerator.AddExtension(
            X509Extensions.ExtendedKeyUsage.Id,
            false,
            new ExtendedKeyUsage(new DerObjectIdentifier[]
            {
                            DerObjectIdentifier.GetInstance(mssWhitelistID),
                            KeyPurposeID.IdKPClientAuth,
            }));
        // Marks the certificate as a CA with a path length limit of 5, one more than the limit of
        // 4 given to the certificates it signs.
        certGenerator.AddExtension(X509Extensions.BasicConstraints.Id, true, new BasicConstraints(5));
#pragma warning restore CS0618 // Type or member is obsolete
        Org.BouncyCastle.X509.X509Certificate certificate = certGenerator.Generate(signatureFactory);

        // The fresh SecureRandom is used only for the PKCS#12 packing.
        X509Certificate2 cert = ConvertCertificate(certificate, ecKeyPair, new SecureRandom());
        return cert;
    }

    /// <summary> converts the certificate.</summary>
    /// <param name="certificate"> The certificate - BouncyCastle X509 certificate.</param>
    /// <param name="subjectKeyPair"> The subject key pair.</param>
    /// <param name="random"> The random.</param>
    /// <returns>The <see cref="X509Certificate2"/>. - X509Certificate2 .Net Type.</returns>
    private static X509Certificate2 ConvertCertificate(
         Org.BouncyCastle.X509.X509Certificate certificate, AsymmetricCipherKeyPair subjectKeyPair, SecureRandom random)
    {
        // The PKCS#12 store is how the private key gets attached to the .NET certificate.
        Pkcs12Store store = new Pkcs12StoreBuilder().Build();
        string subjectDN = certificate.SubjectDN.ToString();
        X509CertificateEntry x509CertificateEntry = new X509CertificateEntry(certificate);
        // The subject DN string serves as the alias for both entries, which links the key to its
        // certificate.
        store.SetCertificateEntry(subjectDN, x509CertificateEntry);

        // The key entry's chain holds only the certificate itself.
        store.SetKeyEntry(subjectDN, new AsymmetricKeyEntry(subjectKeyPair.Private), [x509CertificateEntry]);

        X509Certificate2 x509 = null;
        using (MemoryStream ms = new MemoryStream())
        {
            string password = string.Empty;
            // The store is saved with an empty password and read straight back with that same
            // password.
            store.Save(ms, password.ToCharArray(), random);
            // The Exportable flag lets callers export the private key from the returned
            // certificate again.
            x509 = X509CertificateLoader.LoadPkcs12(ms.ToArray(), password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }

        return x509;
    }

    /// <summary> writes the certificate bytes.</summary>
    /// <param name="bytes"> The bytes.</param>
    /// <param name="writer"> The writer.</param>
    private static void WriteCertificateBytes(byte[] bytes, TextWriter writer)
    {
        const int LineLength = 64; // Base64 encoded 48 text bytes per line.
        int textOffset = 0;
        int textLength = bytes.Length;
        char[] buffer = new char[LineLength];

        // Writes full 64-character lines while more than 64 remain: 1000 base64 characters give 15
        // full lines and a last line of 40. With exactly 128, the loop runs once and the last line
        // holds 64, so no empty line is added.
        while (textLength > LineLength)
        {
            Encoding.ASCII.GetChars(bytes, textOffset, LineLength, buffer, 0);
            writer.WriteLine(buffer);
            textOffset += LineLength;
            textLength -= LineLength;
        }

        Encoding.ASCII.GetChars(bytes, textOffset, textLength, buffer, 0);
        // Only textLength characters are written, since the buffer may still hold characters from
        // the previous full line.
        writer.WriteLine(buffer, 0, textLength);
    }
}
