/*
 * Hashes strings with SHA-256 into uppercase hex and compares such hashes behind a swappable
 * resolver. GetGenerator asks the static SHA256HashGeneratorResolver, which by default always
 * returns one shared SHA256HashGenerator. Assigning another resolver changes what every later
 * GetGenerator call returns. The internal constructor keeps other assemblies from creating
 * generators directly.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class SingletonSHA256HashGeneratorResolver : ISHA256HashGeneratorResolver
    {
        private readonly ISHA256HashGenerator sHA256HashGenerator = new SHA256HashGenerator();

        public ISHA256HashGenerator ResolveSHA256HashGenerator()
        {
            return sHA256HashGenerator;
        }
    }

    public class SHA256HashGenerator : ISHA256HashGenerator
    {
        private byte[] hashValueArray;

        public static ISHA256HashGenerator GetGenerator()
        {
            return SHA256HashGeneratorResolver.ResolveSHA256HashGenerator();
        }

        public static ISHA256HashGeneratorResolver SHA256HashGeneratorResolver { get; set; } = new SingletonSHA256HashGeneratorResolver();

        #region Private Members

        private SHA256 hashGenerator = SHA256.Create();

        #endregion

        #region Public Methods

        internal SHA256HashGenerator() { }

        public string GetHashValue(string message)
        {
            return GetHashValue(message, Encoding.UTF8);
        }

        /// <summary>
        /// A null message returns null; otherwise the encoded bytes are hashed and BitConverter's
        /// uppercase hex is joined without dashes, giving 64 characters for the 32-byte digest.
        /// </summary>
        public string GetHashValue(string message, Encoding encoding)
        {
            string result = null;

            if (message != null)
            {
                byte[] inputBytes = encoding.GetBytes(message);
                hashValueArray = hashGenerator.ComputeHash(inputBytes);
                result = BitConverter.ToString(hashValueArray).Replace("-", string.Empty);
            }

            return result;
        }

        public string GenerateSalt()
        {
            byte[] saltvalue = PasswordHasher.GenerateSalt(16);
            return BitConverter.ToString(saltvalue).Replace("-", string.Empty);
        }

        /// <summary>
        /// Hashes newValue as UTF-8 and compares case-sensitively, so the expected hash must be
        /// uppercase; two nulls compare equal and return true.
        /// </summary>
        public bool VerifyHash(string expectedHash, string newValue)
        {
            string generatedHash = GetHashValue(newValue);
            return (string.Compare(expectedHash, generatedHash) == 0);
        }

        #endregion
    }
}
