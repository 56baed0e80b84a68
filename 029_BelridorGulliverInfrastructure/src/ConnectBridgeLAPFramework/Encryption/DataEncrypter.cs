/*
 * Encrypts a text for the holder of an RSA private key, in two layers. A random 16-byte one-time
 * key is encrypted with the given PEM public key. The text is encrypted with AES under a key and
 * IV derived from that one-time key and a fresh salt. Both results are produced lazily on the
 * first read of EncryptedOneTimeSymmetricKey and EncryptedData, then cached and returned as
 * Base64. The two belong together because they use the same one-time key, which each instance
 * generates once when it is created. Dispose clears the data, the keys and the cached results.
 */
using Org.BouncyCastle.Crypto;
using System;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework.Encryption
{
    /// <summary>
    /// Class responsible for encrypting the data using RSA algorithm
    /// </summary>
    public class DataEncrypter : IDisposable
    {
        /// <summary>
        /// Plain data to encrypt
        /// </summary>
        private string plainData;

        /// <summary>
        /// Public key in the PEM format.
        /// </summary>
        private string publicKey;

        /// <summary>
        /// Random data used as the one time symmetric key
        /// </summary>
        private byte[] oneTimeSymmetricKey = DataEncrypterHelper.GenerateRandomData(defaultPassphraseLength);

        /// <summary>
        /// Encrypted version of single time symmetric key, this encryption is done with the
        /// help of public key
        /// </summary>
        private byte[] encryptedOneTimeSymmetricKey;

        /// <summary>
        /// Plain data encrypted with single time symmetric key
        /// </summary>
        private byte[] encryptedData;

        /// <summary>
        /// To track if already disposed the unmanaged resources
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Size of the RSA key in bits.
        /// </summary>
        private const int rsaKeySize = 2048;

        /// <summary>
        /// Length of the randomly generated passphrase
        /// </summary>
        private const int defaultPassphraseLength = 16;

        /// <summary>
        /// length of the initialization vector (IV) in bytes
        /// </summary>
        private const int initializationVectorLength = 16;

        /// <summary>
        /// Key length (in bytes) parameter used to calculate the Key for encryption
        /// </summary>
        private const int keyLength = 32;

        /// <summary>
        /// Salt data length (in bytes)
        /// </summary>
        private const int saltDataLength = 8;

        /// <summary>
        /// Header text which will be used to construct the encrypted data.
        /// </summary>
        private const string SaltedHeaderText = @"Salted__";

        /// <summary>
        /// Constructor to initialize the class level members
        /// </summary>
        /// <param name="plainDataText">plain data to encrypt</param>
        /// <param name="publicKeyValue">public key in pem format</param>
        public DataEncrypter(string plainDataText, string publicKeyValue)
        {
            // Neither value is checked here. An empty plain text or key fails only later, with
            // ArgumentException, when the matching encrypted property is first read.
            this.plainData = plainDataText;
            this.publicKey = publicKeyValue;
        }

        /// <summary>
        /// Gets plain data
        /// </summary>
        public string PlainData
        {
            get
            {
                return this.plainData;
            }
        }

        /// <summary>
        /// Gets public key in PEM format
        /// </summary>
        public string PublicKey
        {
            get
            {
                return this.publicKey;
            }
        }

        /// <summary>
        /// Gets one time symmetric key
        /// </summary>
        public string OneTimeSymmetricKey
        {
            get
            {
                // Returns the raw one-time key as Base64, 24 characters for its 16 bytes. After
                // Dispose the key is null and this read throws ArgumentNullException.
                return Convert.ToBase64String(this.oneTimeSymmetricKey);
            }
        }

        /// <summary>
        /// Gets one time symmetric key encrypted with public key
        /// </summary>
        public string EncryptedOneTimeSymmetricKey
        {
            get
            {
                // The result is encrypted once and cached. PKCS#1 v1.5 RSA padding is random, so
                // the cache is what makes repeated reads return the same text.
                if (this.encryptedOneTimeSymmetricKey == null)
                {
                    this.encryptedOneTimeSymmetricKey = this.GetEncryptedOneTimeSymmetricKey();
                }

                return Convert.ToBase64String(this.encryptedOneTimeSymmetricKey);
            }
        }

        /// <summary>
        /// Gets encrypted data
        /// </summary>
        public string EncryptedData
        {
            get
            {
                if (this.encryptedData == null)
                {
                    // Cached for the same kind of reason: each encryption uses a new random salt,
                    // so a second computation would give different bytes.
                    this.encryptedData = this.GetEncryptedData();
                }

                return Convert.ToBase64String(this.encryptedData);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DataEncrypter()
        {
            // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose the unmanaged resources
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            this.Dispose(true);
            // this will avoid the pending finalize request since we have already disposed the unmanaged resources
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Get the encrypted one time symmetric key using RSA and public key in PEM format
        /// </summary>
        /// <returns>encrypted data</returns>
        private byte[] GetEncryptedOneTimeSymmetricKey()
        {
            // Checked on the first read of EncryptedOneTimeSymmetricKey, not in the constructor.
            if (string.IsNullOrEmpty(this.publicKey))
            {
                throw new ArgumentException("Key can't be null or empty");
            }

            using (StringReader stringReader = new StringReader(this.publicKey))
            {
                PemReader pemReader = new PemReader(stringReader);
                // ReadObject returns only the first PEM object in the text, and it must be an RSA
                // public key for the conversion below.
                AsymmetricKeyParameter rsaPublicKey = pemReader.ReadObject() as AsymmetricKeyParameter;

                // Converts the BouncyCastle key into the RSAParameters form that
                // RSACryptoServiceProvider can import.
                RSAParameters rsaParams = DotNetUtilities.ToRSAParameters(rsaPublicKey as RsaKeyParameters);
                // The imported key replaces any key of rsaKeySize bits, so the output length
                // follows the imported modulus: 256 bytes for a 2048-bit key.
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(rsaKeySize))
                {
                    rsa.ImportParameters(rsaParams);
                    // false selects PKCS#1 v1.5 padding rather than OAEP. That padding allows
                    // input up to the modulus length minus 11 bytes, 245 for a 2048-bit key, so
                    // the 16-byte key fits easily.
                    return rsa.Encrypt(this.oneTimeSymmetricKey, false);
                }
            }
        }

        /// <summary>
        /// Encrypt the data with the help of single time symmetric key
        /// </summary>
        /// <returns></returns>
        private byte[] GetEncryptedData()
        {
            // Checked on the first read of EncryptedData, not in the constructor.
            if (string.IsNullOrEmpty(this.plainData))
            {
                throw new ArgumentException("Plain Data can't be null or empty");
            }

            var dataToEncrypt = Encoding.UTF8.GetBytes(this.plainData);
            // A new 8-byte salt is made for each encryption, and GenerateRandomData never yields a
            // zero byte.
            var saltData = DataEncrypterHelper.GenerateRandomData(saltDataLength);

            // Derives 32 key bytes and 16 IV bytes from the one-time key and the salt.
            var generatedKeys = DataEncrypterHelper.CalculateSSLKeyAndInitializationVector(this.oneTimeSymmetricKey, saltData, keyLength, initializationVectorLength);

            var encryptedData = DataEncrypterHelper.EncryptDataWithSymmetricKey(dataToEncrypt, generatedKeys.Item1, generatedKeys.Item2);

            // The salt travels unencrypted in front of the ciphertext, so a receiver holding the
            // one-time key can derive the same key and IV.
            return this.CombineSaltDataAndEncryptedData(saltData, encryptedData);
        }

        /// <summary>
        /// Generate the salted data as described in
        /// https://en.wikipedia.org/wiki/Salt_(cryptography)
        /// </summary>
        /// <param name="saltData"></param>
        /// <param name="encryptedData"></param>
        /// <returns></returns>
        private byte[] CombineSaltDataAndEncryptedData(byte[] saltData, byte[] encryptedData)
        {
            // SaltedHeaderText is ASCII, so its 8 characters become 8 bytes and Length gives the
            // right byte count. The result is laid out as 8 header bytes, 8 salt bytes, then the
            // ciphertext. For example, 5 bytes of text give 16 bytes of AES output and 32 bytes in
            // total.
            var headerLength = SaltedHeaderText.Length;
            byte[] dataToSend = new byte[headerLength + saltData.Length + encryptedData.Length];

            Buffer.BlockCopy(Encoding.ASCII.GetBytes(SaltedHeaderText), 0, dataToSend, 0, headerLength);
            Buffer.BlockCopy(saltData, 0, dataToSend, headerLength, saltData.Length);
            Buffer.BlockCopy(encryptedData, 0, dataToSend, headerLength + saltData.Length, encryptedData.Length);

            return dataToSend;
        }

        /// <summary>
        /// Dispose the unmanaged resources
        /// </summary>
        /// <param name="disposing">true to dispose the unmanaged data</param>
        private void Dispose(bool disposing)
        {
            // A second Dispose does nothing.
            if (!this.disposed)
            {
                // Only an explicit Dispose clears the fields. A call from the finalizer only sets
                // the flag.
                if (disposing)
                {
                    // Dispose managed resources
                    this.oneTimeSymmetricKey = null;
                    this.encryptedOneTimeSymmetricKey = null;
                    this.encryptedData = null;
                    // The cached results are cleared as well. Reading either encrypted property
                    // after Dispose therefore recomputes it and fails on these empty strings with
                    // ArgumentException.
                    this.plainData = string.Empty;
                    this.publicKey = string.Empty;
                }
            }

            this.disposed = true;
        }
    }
}
