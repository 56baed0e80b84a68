/*
 * Tells the decrypting side how an indexed file was encrypted, and is stored as each entry's Type.
 * Newtonsoft writes it as a number by default, so reordering members changes existing indexes.
 */
namespace Belridor.SupportFileEncryption.FileEncryption.MetaData
{
    public enum FileEncryptionType
    {
        /// <summary>
        /// The unencrypted file is a log file that should be used when decrypting.  Means to decrypt line by line using the metadata included to decrypt each line
        /// </summary>
        LineByLine,

        /// <summary>
        /// Means to decrypt the file as a whole
        /// </summary>
        WholeFile,

        /// <summary>
        /// The file is specifically a gulliver bridge support file.
        /// </summary>
        BridgeSupportFile,

        /// <summary>
        /// The file is specifically a gulliver remote support file.
        /// </summary>
        RemoteFile,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        CopyFile = 4,
        DoNothing = 5,
        EncryptedFile = 6,
        MetaDataFile = 7
    }
}
