/*
 * Result of a shade validation. Absent from the first commit; the members are the ones that
 * ShadeValidationResultDetail returns and ShadeValidationStateExtensionMethods ranks, Unknown first,
 * so an unset state reads as Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.Services
{
    public enum ShadeValidationState
    {
        Unknown,
        Valid,
        ValidWithNotices,
        ValidWithWarnings,
        Invalid,
        ValidationNotSupported,
        WithoutFabric,
        // members named by 007, written here; numbers not in the first commit
        NotValidated,
        Warning,
        Information,
        ValidationOngoing,
        UnderRevalidation,
        WaitingForRevalidation,
        NotSet,
        ValidationSkipped,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        EDU = 15,
        InvalidShade = 16,
        NearSwitchLegCapacity = 17,
        None = 18,
        ValidShade = 19,
        ValidShadeWithError = 20,
        ValidShadeWithNotice = 21,
        ValidShadeWithWarning = 22,
        // members named by 047, written here; numbers not in the first commit
        ContainsDeviation = 23,
        ContainsError = 24,
        ContainsWarning = 25,
        CriticalNoPower = 26,
        CriticalTooMuchLoad = 27,
        Error = 28,
        Failed = 29,
        IgnoreComputed = 30,
        Missing = 31,
        NoInfoAvailable = 32,
        NotComputed = 33,
        NotFound = 34,
        Notice = 35,
        RequiresUpdate = 36,
        SecondaryShadeTaskForceApplied = 37,
        Success = 38,
        Unvalidated = 39,
        Validating = 40,
        VerificationFailed = 41,
        WarningHardwiredSideSwitchWarning = 42,
        // members named by 047, written here; numbers not in the first commit
        OffPair = 43,
        Unsettable = 44,
        Validated = 45,
    }
}
