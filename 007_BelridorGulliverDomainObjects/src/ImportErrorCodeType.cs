namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines values representing various Import error codes types.
    /// </summary>
    public enum ImportErrorCodeType
    {
        /// <summary>
        /// Import Success
        /// </summary>
        Successful = 0x00,
        /// <summary>
        /// Import Partially Success
        /// </summary>
        PartiallySuccessful = 0x01,
        /// <summary>
        /// Import Failed
        /// </summary>
        Failed = 0x02,

        /// <summary>
        /// Import File corrupted
        /// </summary>
        FileCorrupted = 0x03,
        // members named by 047, written here; numbers not in the first commit
        FileNotRead = 4,
        InsufficientMatch = 7,
        NoError = 8,
        NoImport = 9
    }
}
