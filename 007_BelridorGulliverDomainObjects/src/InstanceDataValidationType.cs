namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Types of possible validation issues.
    /// </summary>
    public enum InstanceDataValidationType
    {
        /// <summary>
        /// No issue found
        /// </summary>
        NoError = 0x00,
        /// <summary>
        /// Object doesn't exist
        /// </summary>
        ObjectDoesNotExist = 0x01,
        /// <summary>
        /// XID mismatch
        /// </summary>
        XIdMismatch = 0x02,
        /// <summary>
        /// Object type mismatch
        /// </summary>
        ObjectTypeMismatch = 0x03,
        /// <summary>
        /// Device class changed
        /// </summary>
        DeviceClassChanged = 0x04,
        /// <summary>
        /// Business rule failed
        /// </summary>
        BusinessRuleValidationFailed = 0x05,
        /// <summary>
        /// Any other exception
        /// </summary>
        Exception = 0x06,
        /// <summary>
        /// Named by 030's import (InstanceDataImportResult, SystemDataImportService); not in the first commit
        /// </summary>
        Warning = 0x07,
        ValidWithWarnings = 0x08
    }
}
