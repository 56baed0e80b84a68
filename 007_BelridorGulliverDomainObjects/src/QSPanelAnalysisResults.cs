/*
 * States for a processor's serial number and its system activation handling, plus processor kinds,
 * all with explicit values. Unknown, Discard and Others are the zero defaults of their enums.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Enum for storing the serial number state of the processor
    /// </summary>
    public enum SerialNumberState
    {
        Unknown = 0,
        EnteredButNotVerified = 1,
        Verified = 2,
        VerificationNeeded = 3, // we want to reset processor's SN activation status to EnteredButNotVerified for the EoL copy
        ActivatedWithNoSerialNumber = 4,
        // members named by 007, written here; numbers not in the first commit
        Addressed = 5,
        Unaddressed = 6,
        // members named by 007, written here; numbers not in the first commit
        UnAssigned = 7,
        // named by 065's transfer steps (a link device without its licence); numbers not in the first commit
        LicenseNotFound = 10,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Prespecified = 14,
        Undefined = 16,
        // members named by 047, written here; numbers not in the first commit
        AssignedToDevice = 19,
        NotInstalled = 21,
        NotProgrammed = 22,
        Required = 23
    }

    /// <summary>
    /// Enum for storing the processor activation status of the panels
    /// </summary>
    public enum ProcessorSystemActivationStatus
    {
        Discard = 0,
        /// <summary>
        /// Default aliases Discard at 0, so both names share one value and Enum.ToString on 0 may
        /// return either name.
        /// </summary>
        Default = Discard,   //Default should be treated as Discard.

        Extract = 1,
        RetryExtract = 2,
        // members named by 047, written here; numbers not in the first commit
        Activated = 5,
        ActivationInProgress = 6,
        Inactive = 8,
        PartiallyActive = 10
    }

    /// <summary>
    /// Enum for types of processors
    /// </summary>
    public enum ProcessorType
    {
        Others = 0,
        QuantumProcessor = 1,
        MyRoomProcessor = 2,
        Vive = 3
    }
}
