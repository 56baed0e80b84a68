/*
 * Salt for Crypto's and the sign-in service's hashes (Crypto.EncryptUsingArgon2,
 * SHA256HashGenerator.GenerateSalt, the PKCE code verifier of myBelridorServiceManager): the first
 * commit names PasswordHasher.GenerateSalt but holds no class of that name. The bytes come from the
 * system's cryptographic random number generator.
 */
using System.Security.Cryptography;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class PasswordHasher
    {
        public static byte[] GenerateSalt(uint length)
        {
            return RandomNumberGenerator.GetBytes((int)length);
        }
    }
}
