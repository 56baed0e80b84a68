/*
 * Error-code key tables GenericErrorCodes, PreferenceErrorCodes and LTXDS_ErrorCodes: absent from the first commit, so
 * written here in their plainest working form: each member is a string key equal to its own name (the preference
 * manager throws BelridorException with the first two as keys, the link-assignment commands cast the third to a key).
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class GenericErrorCodes
    {
        public static readonly I18NStringKey EU_GEN_CANNOT_CREATE = "EU_GEN_CANNOT_CREATE";
    }

    public static class PreferenceErrorCodes
    {
        public static readonly I18NStringKey EU_PI_INVALID_FILE = "EU_PI_INVALID_FILE";
        public static readonly I18NStringKey EU_PI_PREFERENCE_VALUE_IS_OUT_OF_BOUND = "EU_PI_PREFERENCE_VALUE_IS_OUT_OF_BOUND";
    }

    public static class LTXDS_ErrorCodes
    {
        public const string CannotCallUndoDoInAssignLinkCommand = "CannotCallUndoDoInAssignLinkCommand";
    }
}
