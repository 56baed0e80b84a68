/*
 * Supplies a SHA-384 algorithm to the base class, so GetHash returns 48-byte digests.
 */
using System.Security.Cryptography;

namespace Belridor.Services.Core.LAPFramework
{
    public class Sha384HashGenerator : HashGeneratorBase
    {
        public Sha384HashGenerator()
        {
            hashGenerator = SHA384.Create();
        }
    }
}
