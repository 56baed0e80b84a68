/*
 * String table BelridorExceptionKeyStore: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class BelridorExceptionKeyStore
    {
        public const string IncorrectAssignableType_e_DesignerError = "IncorrectAssignableType_e_DesignerError";
        public const string UnsupportedParameterTypeForAfterHoursState_e_DesignerError = "UnsupportedParameterTypeForAfterHoursState_e_DesignerError";
        public const string UnsupportedParameterTypeForAssignableObject_e_DesignerError = "UnsupportedParameterTypeForAssignableObject_e_DesignerError";
        public const string UnsupportedParameterTypeForCommand_e_DesignerError = "UnsupportedParameterTypeForCommand_e_DesignerError";
        public const string UnsupportedParameterTypeForDaylightingState_e_DesignerError = "UnsupportedParameterTypeForDaylightingState_e_DesignerError";
        public const string UnsupportedParameterTypeForDaylightingTSP_e_DesignerError = "UnsupportedParameterTypeForDaylightingTSP_e_DesignerError";
        public const string UnsupportedParameterTypeForDimmedSecurityLevel_e_DesignerError = "UnsupportedParameterTypeForDimmedSecurityLevel_e_DesignerError";
        public const string UnsupportedParameterTypeForGoToLevel_e_DesignerError = "UnsupportedParameterTypeForGoToLevel_e_DesignerError";
        public const string UnsupportedParameterTypeForGoToScene_e_DesignerError = "UnsupportedParameterTypeForGoToScene_e_DesignerError";
        public const string UnsupportedParameterTypeForHyperionMode_e_DesignerError = "UnsupportedParameterTypeForHyperionMode_e_DesignerError";
        public const string UnsupportedParameterTypeForHyperionState_e_DesignerError = "UnsupportedParameterTypeForHyperionState_e_DesignerError";
        public const string UnsupportedParameterTypeForShadeSecurityLevel_e_DesignerError = "UnsupportedParameterTypeForShadeSecurityLevel_e_DesignerError";
        public const string UnsupportedParameterTypeForSwitchedLevel_e_DesignerError = "UnsupportedParameterTypeForSwitchedLevel_e_DesignerError";
        public const string UnsupportedParameterTypeForSwitchedSecurityLevel_e_DesignerError = "UnsupportedParameterTypeForSwitchedSecurityLevel_e_DesignerError";
    }
}
