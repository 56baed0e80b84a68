/*
 * Supplies the cryptographic steps DataEncrypter uses: random byte generation, deriving an AES key
 * and IV from a one-time key and salt by repeated SHA-256 hashing, and AES encryption into a byte
 * array. The methods keep no state. Derivation yields the same key and IV only when both sides
 * give it the same key, salt and lengths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework.Encryption
{
    /// <summary>
    /// DataEncrypter helper class
    /// </summary>
    public class DataEncrypterHelper
    {
        /// <summary>
        /// Generates the key and an initialization vector from the given passphrase and salt data.
        /// </summary>
        /// <param name="oneTimeSymmetricKey">Random data to generate the Key</param>
        /// <param name="saltData">Salt data which will be used</param>
        /// <param name="keyLength">length (in bytes) of the key</param>
        /// <param name="initializationVectorLength">length (in bytes) of IV</param>
        /// <returns>The calculated ssl key and IV to encrypt the data with AES symmetric algorithm</returns>
        internal static Tuple<byte[], byte[]> CalculateSSLKeyAndInitializationVector(byte[] oneTimeSymmetricKey, byte[] saltData, int keyLength, int initializationVectorLength)
        {
            // For DataEncrypter this is 32 + 16 = 48 bytes.
            int totalKeyLength = keyLength + initializationVectorLength;

            using (var sha256 = SHA256.Create())
            {
                List<byte> keyBytes = new List<byte>(totalKeyLength);

                byte[] hash = new byte[] { };
                // Each round hashes the previous hash, then the one-time key, then the salt; the
                // first round has no previous hash. Each SHA-256 round adds 32 bytes, so 48 bytes
                // need two rounds, which give 64 bytes, and the last 16 go unused.
                do
                {
                    byte[] input = new byte[hash.Length + oneTimeSymmetricKey.Length + saltData.Length];
                    Buffer.BlockCopy(hash, 0, input, 0, hash.Length);
                    Buffer.BlockCopy(oneTimeSymmetricKey, 0, input, hash.Length, oneTimeSymmetricKey.Length);
                    Buffer.BlockCopy(saltData, 0, input, hash.Length + oneTimeSymmetricKey.Length, saltData.Length);
                    hash = sha256.ComputeHash(input);
                    keyBytes.AddRange(hash);
                } while (keyBytes.Count < totalKeyLength);

                var key = new byte[keyLength];
                var initializationVector = new byte[initializationVectorLength];

                // The key takes the first keyLength bytes and the IV the next
                // initializationVectorLength bytes, for example bytes 0 to 31 and 32 to 47.
                keyBytes.CopyTo(0, key, 0, keyLength);
                keyBytes.CopyTo(keyLength, initializationVector, 0, initializationVectorLength);

                return new Tuple<byte[], byte[]>(key, initializationVector);
            }
        }

        /// <summary>
        /// Generates the key and an initialization vector from the given passphrase and salt data.
        /// </summary>
        /// <param name="dataToEncrypt">Data to encrypt</param>
        /// <param name="keyData">Key data to use for encryption</param>
        /// <param name="initializationVectorData">Initialization Vector data</param>
        /// <returns>The encrypted data using the AES encryption technique</returns>
        internal static byte[] EncryptDataWithSymmetricKey(byte[] dataToEncrypt, byte[] keyData, byte[] initializationVectorData)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Aes.Create defaults to CBC mode with PKCS7 padding. The output is therefore the
                // input rounded up to the next 16-byte block, always adding at least one byte: 16
                // bytes of input give 32.
                using (SymmetricAlgorithm symmetricAlgorithm = Aes.Create())
                {
                    using (ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateEncryptor(keyData, initializationVectorData))
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        // Disposing the CryptoStream at the end of this block writes the final
                        // padded block. ToArray still works on the MemoryStream after it has been
                        // closed.
                        cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
                    }
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Generates cryptographically strong Random bytes
        /// </summary>
        /// <param name="length">length (in bytes) of the random data</param>
        /// <returns>Random data</returns>
        internal static byte[] GenerateRandomData(int length)
        {
            byte[] randomBytes = new byte[length];
            using (RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create())
            {
                // GetNonZeroBytes excludes zero, so each byte takes one of 255 values rather than
                // 256.
                randomNumberGenerator.GetNonZeroBytes(randomBytes);
            }

            return randomBytes;
        }
    }
}
