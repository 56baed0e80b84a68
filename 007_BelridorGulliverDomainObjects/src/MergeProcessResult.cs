namespace Belridor.Gulliver.DomainObjects
{
    #region MergeProcessResult Enumeration Definition

    /// <summary>
    /// Enumerates the possible results of the merge process
    /// </summary>
    [System.Flags]
    public enum MergeProcessResult
    {
        /// <summary>
        /// No errors
        /// </summary>
        NoError                     = 0x00,

        /// <summary>
        /// A version incompatibility was found
        /// </summary>
        VersionIncompatibile        = 0x01,

        /// <summary>
        /// Duplicate ids were found in the merged db
        /// </summary>
        DuplicateIds                = 0x02,

        /// <summary>
        /// Aborted by user
        /// </summary>
        TaskAborted                 = 0x04,

        /// <summary>
        /// Merge process was completed succesfully
        /// </summary>
        MergeSuccess                = 0x08,

        /// <summary>
        /// The target database is already commissioned
        /// </summary>
        DatabaseAlreadyCommissioned = 0x10,

        /// <summary>
        /// One of more corruptions were detected and repaired
        /// </summary>
        CorruptionRepaired          = 0x20,

        /// <summary>
        /// One or corruptions were detected and not repairable
        /// </summary>
        CorruptionNotRepairable     = 0x40,
        
        /// <summary>
        /// File to be merged is not valid.
        /// </summary>
        MergedFileCorrupt           = 0x80,

        /// <summary>
        /// Merge process is not supported as more than 255 processors are found
        /// </summary>
        MaxNumProcessorsExceeded    = 0x100,
        // members named by 047, written here; numbers not in the first commit
        CloudKeyMismatch = 0x200,
        CommissionUpgradeStatusBackup = 0x400,
        IncompatibleProjectDatabaseVersion = 0x800,
        MergeOperationFailure = 0x1000,
        MissingCloudServerSetting = 0x2000,
        MissingRequiredSoftwarePackage = 0x4000,
        SecondSelectedDatabaseFileAndAttachedPacfilesAreInvalid = 0x8000

    }

    #endregion
}
