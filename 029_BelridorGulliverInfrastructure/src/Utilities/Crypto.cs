/*
 * Provides two families of operations. Salted hashing appends random salt bytes to UTF-8 text,
 * hashes the result with a chosen SHA algorithm and stores Base64 of the hash followed by the
 * salt, so VerifyHash can read the salt back and rehash; Argon2 hashing is handed to
 * Argon2HashGenerator. Password-based AES encryption derives a 32-byte key and a 16-byte IV from a
 * password and returns Base64 ciphertext, which Decrypt reverses when given the same password.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class Crypto
    {
        public static string Encrypt(string plainText,Algorithm algorithm)
        {
            // A null salt makes the private overload generate a fresh random salt, so two calls
            // with the same text give different strings.
            return Encrypt(plainText, algorithm, null);
        }

        public static string EncryptUsingArgon2(string plainText, out string salt)
        {
            // The salt is returned as uppercase hex pairs with BitConverter's dashes removed, and
            // that same string is passed to the Argon2 generator.
            salt = BitConverter.ToString(PasswordHasher.GenerateSalt(16)).Replace("-", string.Empty);
            return Argon2HashGenerator.GetGenerator().GetHashValue(plainText, salt);
        }

        private static string Encrypt(string plainText, Algorithm algorithm, byte[] saltBytes)
        {
            const int minimumSaltSize = 4;
            const int maximumSaltSize = 8;

            if (saltBytes == null)
            {
                // The upper bound is exclusive, so the salt is 4 to 7 bytes long.
                int saltSize = RandomNumberGenerator.GetInt32(minimumSaltSize, maximumSaltSize);
                saltBytes = new byte[saltSize];

                RandomNumberGenerator rng = RandomNumberGenerator.Create();

                rng.GetNonZeroBytes(saltBytes);
            }

            byte[] plainByteArray = Encoding.UTF8.GetBytes(plainText);
            // The input to the hash is the text bytes followed by the salt bytes.
            byte[] plainTextWithSaltBytes = new byte[plainByteArray.Length + saltBytes.Length];

            for (int loopCount = 0; loopCount < plainByteArray.Length; loopCount++)
            {
                plainTextWithSaltBytes[loopCount] = plainByteArray[loopCount];
            }

            for (int loopCount = 0; loopCount < saltBytes.Length; loopCount++)
            {
                plainTextWithSaltBytes[plainByteArray.Length + loopCount] = saltBytes[loopCount];
            }

            HashAlgorithm hashAlgorithmForEncryption = null;

            // Only these four values set an algorithm; any other value leaves it null, and
            // ComputeHash below throws NullReferenceException.
            switch (algorithm)
            {
                case Algorithm.SHA1:
                    hashAlgorithmForEncryption = SHA1.Create();
                    break;

                case Algorithm.SHA256:
                    hashAlgorithmForEncryption = SHA256.Create();
                    break;

                case Algorithm.SHA384:
                    hashAlgorithmForEncryption = SHA384.Create();
                    break;

                case Algorithm.SHA512:
                    hashAlgorithmForEncryption = SHA512.Create();
                    break;
            }

            byte[] hashBytes = hashAlgorithmForEncryption.ComputeHash(plainTextWithSaltBytes);

            // The output layout is hash then salt: SHA-256 with a 5-byte salt gives 32 + 5 = 37
            // bytes, which Base64-encode to 52 characters.
            byte[] hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

            for (int loopCount = 0; loopCount < hashBytes.Length; loopCount++)
            {
                hashWithSaltBytes[loopCount] = hashBytes[loopCount];
            }

            for (int loopCount = 0; loopCount < saltBytes.Length; loopCount++)
            {
                hashWithSaltBytes[hashBytes.Length + loopCount] = saltBytes[loopCount];
            }

            var base64String = Convert.ToBase64String(hashWithSaltBytes);
            return base64String;
        }

        public static bool VerifyHash(string plainText, Algorithm hashAlgorithm, string hashedPassword)
        {
            // Throws FormatException when the stored string is not valid Base64.
            byte[] hashWithSaltBytes = Convert.FromBase64String(hashedPassword);

            int hashSizeInBits = 0;
            int hashSizeInBytes = 0;

            switch (hashAlgorithm)
            {
                case Algorithm.SHA1:
                    hashSizeInBits = 160;
                    break;

                case Algorithm.SHA256:
                    hashSizeInBits = 256;
                    break;

                case Algorithm.SHA384:
                    hashSizeInBits = 384;
                    break;

                case Algorithm.SHA512:
                    hashSizeInBits = 512;
                    break;
            }

            // The algorithm fixes the hash length, so every byte after the hash is taken as salt:
            // 37 stored bytes under SHA-256 leave 5 salt bytes.
            hashSizeInBytes = hashSizeInBits / 8;

            // The stored value is too short to hold even the hash, so it cannot match.
            if (hashWithSaltBytes.Length < hashSizeInBytes)
            {
                return false;
            }

            byte[] saltBytes = new byte[hashWithSaltBytes.Length - hashSizeInBytes];

            for (int loopCount = 0; loopCount < saltBytes.Length; loopCount++)
            {
                saltBytes[loopCount] = hashWithSaltBytes[hashSizeInBytes + loopCount];
            }

            // Rehashing with the recovered salt reproduces the same layout, so a match is a plain
            // comparison of Base64 strings.
            string expectedhash = Encrypt(plainText, hashAlgorithm, saltBytes);

            return hashedPassword == expectedhash;
        }

        public static bool VerifyHashWithArgon2(string plainText, string hashedPassword, string salt)
        {
            var sha256 = SHA256.Create();
            var data = Encoding.UTF8.GetBytes(plainText);
            var preHashValue = BitConverter.ToString(sha256.ComputeHash(data)).Replace("-", string.Empty);
            return Argon2HashGenerator.GetGenerator().VerifyHash(hashedPassword, preHashValue);
        }

        public static string Encrypt(string clearText, string Password)
        {
            // The text is encoded as UTF-16, and Decrypt must decode with the same encoding.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // The key and IV are the first 32 and the next 16 bytes of one derivation stream, so
            // Decrypt must request them in this same order to get matching values.
            return Convert.ToBase64String(Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16)));
        }
 
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            // Uses the Aes defaults, so the output is padded to whole 16-byte blocks.
            CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the stream flushes the final padded block into the memory stream; reading
            // the memory stream before this would miss that block.
            cs.Close();
            return ms.ToArray();
        }
 
        public static string Decrypt(string cipherText, string Password)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // The same password gives the same key and IV, because a new derivation object starts
            // from the same inputs.
            byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return Encoding.Unicode.GetString(decryptedData);
        }

        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            using MemoryStream ms = new MemoryStream();
            using Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            using ICryptoTransform decryptor = aes.CreateDecryptor();
            using CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Closing flushes the stream and strips the padding; a wrong password or damaged data
            // usually throws CryptographicException here.
            cs.Close();
            return ms.ToArray();
        }
    }
}
