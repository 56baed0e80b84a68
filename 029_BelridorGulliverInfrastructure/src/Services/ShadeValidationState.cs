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
    }
}
