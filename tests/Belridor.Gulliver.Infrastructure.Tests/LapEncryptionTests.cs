/*
 * Plays a bridge's side of the LAP public-key exchange and checks the data encrypted for it. A
 * fresh RSA key stands in for the bridge's; its PEM goes back to the host in a parsed response,
 * and the test opens the encrypted one-time key and the data with the bridge's private key. It
 * also checks refusals for a missing key or data, and the trust test of a certificate chain.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework;
using Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework.Encryption;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The LAP public-key exchange with a bridge and the data encrypted for it, and the trust check
/// of a processor's certificate chain.
/// </summary>
public class LapEncryptionTests
{
    [Fact]
    public void DataEncryptedForTheKeyABridgeReturnsOpensOnlyWithThatBridgesPrivateKey()
    {
        string request = LAPHelper.GetJsonStringWithNewLine(LAPHelper.CreatePublicKeyReadRequest());
        // Each request is sent as one JSON line ending in CRLF.
        Assert.EndsWith("\r\n", request);
        Assert.Contains("\"Url\":\"/publickey/xmlkeyencipherment\"", request);

        using RSA bridgeKey = RSA.Create(2048);
        // Newlines are escaped so the PEM fits inside a JSON string.
        string pem = bridgeKey.ExportSubjectPublicKeyInfoPem().Replace("\n", "\\n");
        LapRequestOrResponse response = LAPHelper.SerializeLapResponse(
            "{\"Header\":{\"StatusCode\":\"200 OK\",\"Url\":\"/publickey/xmlkeyencipherment\"},"
            + "\"Body\":{\"PublicKey\":{\"href\":\"/publickey/xmlkeyencipherment\",\"KeyType\":\"RSA\",\"KeyPEM\":\"" + pem + "\"}}}");

        using var encrypter = new DataEncrypter("{\"Password\":\"s3cret\"}", response.Body.PublicKey.KeyPEM);
        // The one-time key is RSA-encrypted with PKCS#1 v1.5 padding, and only the bridge's
        // private key opens it.
        byte[] oneTimeKey = bridgeKey.Decrypt(Convert.FromBase64String(encrypter.EncryptedOneTimeSymmetricKey), RSAEncryptionPadding.Pkcs1);
        Assert.Equal(encrypter.OneTimeSymmetricKey, Convert.ToBase64String(oneTimeKey));

        // OpenSSL's salted form: "Salted__", 8 salt bytes, then AES-256-CBC under a key and IV
        // derived from the one-time key and the salt by repeated SHA-256.
        byte[] sent = Convert.FromBase64String(encrypter.EncryptedData);
        Assert.Equal("Salted__", Encoding.ASCII.GetString(sent, 0, 8));
        // Bytes 8 to 15 are the salt; the ciphertext starts at byte 16.
        byte[] salt = sent[8..16];
        byte[] first = SHA256.HashData([.. oneTimeKey, .. salt]);
        byte[] second = SHA256.HashData([.. first, .. oneTimeKey, .. salt]);
        using Aes aes = Aes.Create();
        // The first 32-byte hash is the AES-256 key; the IV is the first 16 bytes of the second
        // hash.
        aes.Key = first;
        string opened = Encoding.UTF8.GetString(aes.DecryptCbc(sent[16..], second[..16]));
        Assert.Equal("{\"Password\":\"s3cret\"}", opened);

        using RSA otherKey = RSA.Create(2048);
        // A different private key cannot open the one-time key.
        Assert.ThrowsAny<CryptographicException>(() => otherKey.Decrypt(Convert.FromBase64String(encrypter.EncryptedOneTimeSymmetricKey), RSAEncryptionPadding.Pkcs1));
    }

    [Fact]
    public void NothingIsEncryptedWithoutAKeyOrWithoutData()
    {
        using var withoutKey = new DataEncrypter("data", string.Empty);
        // The missing key is only noticed when the encrypted key is read, not at construction.
        Assert.Throws<ArgumentException>(() => withoutKey.EncryptedOneTimeSymmetricKey);

        using RSA bridgeKey = RSA.Create(2048);
        using var withoutData = new DataEncrypter(string.Empty, bridgeKey.ExportSubjectPublicKeyInfoPem());
        // Empty data is likewise refused only on reading the encrypted data.
        Assert.Throws<ArgumentException>(() => withoutData.EncryptedData);
    }

    [Fact]
    public void AProcessorChainIsTrustedOnlyWhenItHoldsATrustedCertificate()
    {
        using X509Certificate2 processor = SelfSigned("CN=processor");
        using X509Certificate2 other = SelfSigned("CN=other");
        using var chain = new X509Chain();
        // Self-signed certificates carry no revocation information, so revocation is not checked.
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        // The build result is ignored; the chain still holds the processor's certificate even
        // though no store trusts it.
        chain.Build(processor);

        // The chain is accepted as soon as the list holds a certificate in it, here the
        // processor's.
        Assert.True(chain.HasTrustCertificate(new List<X509Certificate2> { other, processor }));
        Assert.False(chain.HasTrustCertificate(new List<X509Certificate2> { other }));
    }

    private static X509Certificate2 SelfSigned(string subject)
    {
        using RSA key = RSA.Create(2048);
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // Valid from a day ago to a day ahead, so clock skew does not make it expired or not yet
        // valid.
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
    }
}
