/*
 * Encrypts BLEAP export text in two layers. The UTF-8 bytes are first packed as a single
 * AES-encrypted, password-protected zip entry. The whole zip archive is then encrypted with
 * AdvancedEncryptionStandard, using a fixed key and IV decoded from Base64 constants.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Belridor.Gulliver.EncryptionAlgorithms;
using System.Text;

namespace Belridor.Gulliver.BLEActivation
{
    public class BleapEncryption
    {
        private const string sbleapAesKey = @"BASE64_AES_KEY_PLACEHOLDER";
        private const string sbleapAesIv = @"BASE64_AES_IV_PLACEHOLDER";
        private const string bleapFileName = @"data.bleap";

        public static byte[] BleapEncrypt(string plainText, string password)
        {
            // Password must be non-null and non-empty, and plainText non-null. An empty plainText
            // is accepted and yields a zip with an empty entry.
            if (password == null || password.Length == 0)
            {
                throw new ArgumentException("Password must be present");
            }
            if (plainText == null)
            {
                throw new ArgumentException("PlainText data must be present");
            }

            byte[] byteLibEncrypted = AdvancedEncryptionStandard.Encrypt(
                zipEncrypt(Encoding.UTF8.GetBytes(plainText), password), Convert.FromBase64String(sbleapAesKey), Convert.FromBase64String(sbleapAesIv));

            return byteLibEncrypted;
        }
        /// <summary>
        /// Returns the bytes of a complete zip archive holding one entry named by bleapFileName,
        /// compressed at level 3.
        /// </summary>
        private static byte[] zipEncrypt(byte[] data, string password)
        {
            Stream inputStream = new MemoryStream(data);
            MemoryStream outputStream = new MemoryStream();

            using (ZipOutputStream zipStream = new ZipOutputStream(outputStream))
            {
                zipStream.SetLevel(3); //0-9, 9 being the highest level of compression
                // Together with AESKeySize on the entry, the password makes the entry use zip AES
                // encryption rather than being stored in the clear.
                zipStream.Password = password;  // optional. Null is the same as not setting. Required if using AES.

                // entry name within zip
                var entry = new ZipEntry(bleapFileName)
                {
                    DateTime = DateTime.Now,
                    // Must use Larger AES Encryption Size. 128bit encryption similar to Java's AES Encryption.
                    AESKeySize = 128
                };

                zipStream.PutNextEntry(entry);
                StreamUtils.Copy(inputStream, zipStream, new byte[4096]);
                zipStream.CloseEntry();

                // Disposing the zip stream writes the archive's closing records; turning off
                // ownership keeps outputStream open so its bytes can still be read afterwards.
                zipStream.IsStreamOwner = false;
            }

            outputStream.Position = 0;
            return outputStream.ToArray();
        }
    }
}
