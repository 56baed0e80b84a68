/*
 * The Argon2 hash that Crypto.EncryptUsingArgon2 and Crypto.VerifyHashWithArgon2 call through
 * Argon2HashGenerator.GetGenerator(): the first commit names it but holds no class of that name.
 * The hash is the encoded Argon2id string of Isopoh.Cryptography.Argon2 (it carries its own salt and
 * cost settings), so VerifyHash needs only the encoded hash and the value to check.
 */
using System.Text;
using Isopoh.Cryptography.Argon2;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class Argon2HashGenerator
    {
        private static readonly Argon2HashGenerator Generator = new Argon2HashGenerator();

        public static Argon2HashGenerator GetGenerator()
        {
            return Generator;
        }

        public string GetHashValue(string message, string salt)
        {
            var config = new Argon2Config
            {
                Type = Argon2Type.HybridAddressing,
                Version = Argon2Version.Nineteen,
                Password = Encoding.UTF8.GetBytes(message),
                Salt = Encoding.UTF8.GetBytes(salt),
            };
            return Argon2.Hash(config);
        }

        /// <summary>
        /// Hashes the message with a new random 16-byte salt, handed back as hex text (the form 007's User stores and
        /// reads back byte by byte for the processors).
        /// </summary>
        public string GenerateHashValueWithSalt(string message, out string salt)
        {
            salt = System.Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16));
            return GetHashValue(message, salt);
        }

        public bool VerifyHash(string expectedHash, string newValue)
        {
            return Argon2.Verify(expectedHash, newValue);
        }
    }
}
