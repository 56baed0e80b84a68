namespace Belridor.SupportFileEncryption.FileEncryption
{
    /// <summary>
    /// Responsible for encrypting a file and generating the necessary security metadata
    /// </summary>
    public interface IFileEncrypter
    {
        /// <summary>
        /// Gets the Key after EncryptFile has executed
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets the initialization vector after EncryptFile has executed
        /// </summary>
        string IV { get; }

        /// <summary>
        /// Encrypts the file using a re-constructed key and file path
        /// </summary>
        void EncryptFile();
    }
}
