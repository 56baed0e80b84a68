/*
 * Supplies a SHA-512 algorithm to the base class, so GetHash returns 64-byte digests.
 */
using System.Security.Cryptography;

namespace Belridor.Services.Core.LAPFramework
{
    public class Sha512HashGenerator : HashGeneratorBase
    {
        public Sha512HashGenerator()
        {
            hashGenerator = SHA512.Create();
        }
    }
}
