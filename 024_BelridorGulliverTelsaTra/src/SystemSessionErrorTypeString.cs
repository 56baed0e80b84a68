/*
 * String codes naming the system session error conditions, one constant per condition, each with a
 * value equal to its member name.
 */
namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// These are const strings rather than an enum, so they can serve as switch case labels and
/// attribute arguments. Consts are copied into each compiled caller, so a changed value reaches
/// another assembly only after that assembly is rebuilt. Most values come from nameof, so renaming
/// such a member, for example Unauthorized, also changes its value. SessionAlreadyExists and
/// ConfigurationStateChanged are spelled as literals, so they keep their values if renamed. A new
/// code should follow the same pattern, with its value matching its name.
/// </summary>
public static class SystemSessionErrorTypeString
{
    /// <summary>
    /// When user is unauthorized
    /// </summary>
    public const string Unauthorized = nameof(Unauthorized);

    /// <summary>
    /// When another session already exist for the requested system.
    /// </summary>
    public const string SessionAlreadyExists = "SessionAlreadyExists";

    /// <summary>
    /// Configuration has changed for the specified system when the communication was attempted.
    /// This can be due to edits being made by another user from another Web Client session or an agent session,
    /// </summary>
    public const string ConfigurationStateChanged = "ConfigurationStateChanged";

    /// <summary>
    /// Error communicating to Belridor cloud for database storage or transfer.
    /// </summary>
    public const string ProcessorCloudStorageCommunicationError = nameof(ProcessorCloudStorageCommunicationError);

    /// <summary>
    /// Device Transfer Error
    /// </summary>
    public const string DeviceTransferError = nameof(DeviceTransferError);

    /// <summary>
    /// Generic communication error on the session layer. The details of this session error type carry the (limited) information gathered from the error conditions on the website or systems end.
    /// </summary>
    public const string CommunicationError = nameof(CommunicationError);

    /// <summary>
    /// Unsynchronized Edits. System has edits that is not yet synchronized to the server and this operation cannot be performed until the edits are synchronized.
    /// </summary>
    public const string UnsynchronizedEdits = nameof(UnsynchronizedEdits);

    /// <summary>
    /// Processor or System requires firmware update is unable to be changed in to Designer mode.
    /// </summary>
    public const string ProcessorRequiresFirmwareUpdate = nameof(ProcessorRequiresFirmwareUpdate);

    /// <summary>
    /// Db Generation Error. DB generated with errors.
    /// </summary>
    public const string DbGenerationError = nameof(DbGenerationError);

    /// <summary>
    /// When System state has changed
    /// </summary>
    public const string SystemStateChanged = nameof(SystemStateChanged);

    /// <summary>
    /// No Processor Found for the System
    /// </summary>
    public const string NoProcessorFoundForSystem = nameof(NoProcessorFoundForSystem);

    /// <summary>
    /// Any Internal Server Error Occurred
    /// </summary>
    public const string InternalServerError = nameof(InternalServerError);
}
