/*
 * Encrypts one file with a freshly generated AES-CBC key and IV and writes the ciphertext as
 * Base64 text. It then exposes that key wrapped under an RSA public key, and the IV as Base64, so
 * both can go into the metadata index. EncryptFile must run before Key or IV is read; until then
 * both return empty strings. The raw key and IV exist only in instance fields, and a second
 * EncryptFile call replaces them.
 */
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.SupportFileEncryption.FileEncryption
{
    /// <summary>
    /// Responsible for encrypting a file and generating the necessary security metadata
    /// </summary>
    [BelridorLogging]
    public class FileEncrypter : IFileEncrypter
    {
        private RSAParameters publicKeyParameters;

        private string unencryptedFilePath;

        private string encryptedFilePath;

        /// <summary>
        /// Raw AES key and IV from the last EncryptFile call. They stay null until then, which is
        /// why Key and IV return empty strings.
        /// </summary>
        private byte[]? key;

        private byte[]? iv;

        public const int RSA_KeySize = 2048;

        public FileEncrypter(RSAParameters publicKeyParameters, string unencryptedFilePath, string encryptedFilePath)
        {
            this.publicKeyParameters = publicKeyParameters;
            this.unencryptedFilePath = unencryptedFilePath;
            this.encryptedFilePath = encryptedFilePath;
            Log.LogInformation("Created FileEncrypter for file: " + unencryptedFilePath + " at encrypted path: " + encryptedFilePath);
        }

        public string Key
        {
            get
            {
                string o = "";
                if (this.key != null)
                {
                    // The key is wrapped again on every read, and PKCS#1 v1.5 padding is
                    // randomised, so two reads give different strings that both unwrap to the same
                    // AES key.
                    o = EncryptKey(this.key, this.publicKeyParameters);
                }
                return o;
            }
        }

        public string IV
        {
            get
            {
                string o = "";
                if (this.iv != null)
                {
                    o = Convert.ToBase64String(this.iv);
                }
                return o;
            }
        }

        /// <inheritdoc />
        public void EncryptFile()
        {
            using Aes aesAlg = Aes.Create();
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;

            byte[] decryptedFileContents = File.ReadAllBytes(unencryptedFilePath);

            Log.LogDebug("Read " + decryptedFileContents.Length + " bytes for file " + unencryptedFilePath);

            // Aes.Create has already generated a random key and IV, so storing them here captures
            // exactly the pair the encryptor uses.
            using var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
            this.key = aesAlg.Key;
            this.iv = aesAlg.IV;

            Log.LogDebug("Generated key and IV");

            using var memoryStream = new MemoryStream();
            using var encryption = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            // Disposing the writer closes the CryptoStream, which flushes the final PKCS7 block,
            // so the MemoryStream is only read after this block. For example, a 100-byte file
            // becomes 112 bytes of ciphertext.
            using (var binaryWriter = new BinaryWriter(encryption))
            {
                Log.LogDebug("Now writing decryptedFileContents");
                binaryWriter.Write(decryptedFileContents);
            }


            // A bare file name gives an empty directory, so no directory is created and the file
            // is written relative to the current directory.
            string directoryPath = Path.GetDirectoryName(encryptedFilePath)!;
            if (!string.IsNullOrEmpty(directoryPath)) {
                Log.LogDebug("Creating directory now at " + directoryPath);
                Directory.CreateDirectory(directoryPath);
            }

            var encryptedContent = memoryStream.ToArray();
            Log.LogDebug("Created encrypted byte array of size " + encryptedContent.Length);

            // The IV is not prepended, so decrypting needs the IV from the index. The 112 cipher
            // bytes become 152 characters.
            var encryptedString = Convert.ToBase64String(encryptedContent);
            File.WriteAllText(encryptedFilePath, encryptedString);

            Log.LogDebug("Done writing encrypted file at " + encryptedFilePath);
        }

        /// <summary>
        /// The raw key is turned into Base64 text (44 ASCII bytes for a 32-byte key), RSA-encrypted
        /// with PKCS#1 v1.5 padding (false selects it over OAEP), and Base64-encoded again.
        /// Unwrapping therefore yields Base64 text, not raw key bytes. A 2048-bit public key gives
        /// 256 bytes, or 344 characters.
        /// </summary>
        private static string EncryptKey(byte[] privateKeyBytes, RSAParameters publicKey)
        {
            byte[] resultArray;
            var base64str = Convert.ToBase64String(privateKeyBytes);

            var privateKeyBytesForEncryption = System.Text.Encoding.ASCII.GetBytes(base64str);

            // create a new instance of RSACryptoServiceProvider.
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(RSA_KeySize))
            {
                // Import a new set of key parameters into the RSACryptoServiceProvider.
                rsa.ImportParameters(publicKey);
                resultArray = rsa.Encrypt(privateKeyBytesForEncryption, false);
            }

            string finalEncryptedString = Convert.ToBase64String(resultArray);
            return finalEncryptedString;
        }

        private static ILogger<FileEncrypter> Log => BelridorLogging<FileEncrypter>.Log;
    }
}
