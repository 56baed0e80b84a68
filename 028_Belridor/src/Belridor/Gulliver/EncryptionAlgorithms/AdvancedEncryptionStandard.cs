/*
 * Encrypts byte arrays with AES in CBC mode using PKCS7 padding, and decrypts them back to a UTF-8
 * string. Both methods reject a null or empty data, key or IV with ArgumentNullException and set
 * up a fresh Aes instance the same way. Each one streams its input through a write-mode
 * CryptoStream into a MemoryStream. Decrypt needs the same key and IV that Encrypt used.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Belridor.Gulliver.EncryptionAlgorithms
{
    public static class AdvancedEncryptionStandard
    {
        /// <summary>
        /// Applied before Key is assigned, and assigning Key then resets the size to the key's own
        /// length, so a 32-byte key still gives AES-256.
        /// </summary>
        private const Int32 KeySize = 128;

        /// <summary>
        /// Despite its name, plainTextData holds ciphertext from Encrypt. The recovered bytes are
        /// decoded as UTF-8, so the result is only meaningful for text encoded that way.
        /// </summary>
        public static String Decrypt(Byte[] plainTextData, Byte[] key, Byte[] iv)
        {
            if ((plainTextData == null) || (plainTextData.Length <= 0))
            {
                throw new ArgumentNullException("plainTextData");
            }
            if ((key == null) || (key.Length <= 0))
            {
                throw new ArgumentNullException("key");
            }
            if ((iv == null) || (iv.Length <= 0))
            {
                throw new ArgumentNullException("iv");
            }

            String returnValue = null;

            using (Aes aes_management = Aes.Create())
            {
                aes_management.KeySize = KeySize;
                aes_management.Key = key;
                // An IV whose length is not the 16-byte AES block size makes this setter throw.
                aes_management.IV = iv;
                aes_management.Padding = PaddingMode.PKCS7;
                aes_management.Mode = CipherMode.CBC;

                // decrypt our raw bytes!
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (ICryptoTransform decryptor = aes_management.CreateDecryptor(aes_management.Key, aes_management.IV))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
                        {
                            using (MemoryStream ms = new MemoryStream(plainTextData))
                            {
                                Int32 i;
                                // The ciphertext is fed one byte at a time, and the CryptoStream
                                // buffers it into whole blocks before writing plaintext to
                                // memoryStream.
                                while ((i = ms.ReadByte()) != -1)
                                {
                                    cryptoStream.WriteByte((Byte)i);
                                }
                            }

                        }
                    }
                    // This is read only after cryptoStream is disposed, because disposal flushes
                    // the last block and strips the PKCS7 padding. A wrong key or IV usually
                    // surfaces there as a CryptographicException.
                    returnValue = Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The ciphertext length is the input length rounded up to a multiple of 16, and PKCS7
        /// always adds at least one byte, so 16 bytes in gives 32 out.
        /// </summary>
        public static Byte[] Encrypt(Byte[] plainTextData, Byte[] key, Byte[] iv)
        {
            if ((plainTextData == null) || (plainTextData.Length <= 0))
            {
                throw new ArgumentNullException("plainTextData");
            }
            if ((key == null) || (key.Length <= 0))
            {
                throw new ArgumentNullException("key");
            }
            if ((iv == null) || (iv.Length <= 0))
            {
                throw new ArgumentNullException("iv");
            }

            Byte[] encryptedValue;

            using (Aes aes_management = Aes.Create())
            {
                aes_management.KeySize = KeySize;
                aes_management.Key = key;
                aes_management.IV = iv;
                aes_management.Padding = PaddingMode.PKCS7;
                aes_management.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = aes_management.CreateEncryptor(aes_management.Key, aes_management.IV);

                // encrypt our raw bytes!
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextData, 0, plainTextData.Length);
                    }
                    // Taken after the CryptoStream's using block ends, so the final padded block
                    // is already in the stream.
                    encryptedValue = memoryStream.ToArray();
                }
            }

            return encryptedValue;
        }
    }
}
