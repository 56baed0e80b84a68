using System.Security.Cryptography;
using System.Text;
using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Services.Core.LAPFramework.Tests;

/// <summary>
/// Job f: a signature over the SHA-384 digest of a message, DER encoded, checks out against the
/// signer's public key, and not against another message.
/// </summary>
public class MessageSignatureTests
{
    [Fact]
    public void VerifiesDerSignatureOverTheMessageDigest()
    {
        const string message = "{\"CommuniqueType\":\"UpdateRequest\"}";
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP384);
        byte[] digest = SHA384.HashData(Encoding.UTF8.GetBytes(message));
        byte[] signature = key.SignHash(digest, DSASignatureFormat.Rfc3279DerSequence);
        var publicPoint = key.ExportParameters(false).Q;
        byte[] publicKey = [0x04, .. publicPoint.X, .. publicPoint.Y];

        using var authority = new MessageEcdsaSignatureAuthority(null, SignatureAlgorithm.SHA384);

        Assert.True(authority.VerifyDerEncodedSignature(message, signature, publicKey));
        Assert.False(authority.VerifyDerEncodedSignature(message + " ", signature, publicKey));
    }
}
