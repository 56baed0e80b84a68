/*
 * String table QuantumResiI18NStringKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the program's string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiI18NStringKey
    {
        public const string CHANGE_SHADE_CONTROLLER_QUESTION = "CHANGE_SHADE_CONTROLLER_QUESTION";
        public const string LevelDeviceConfigurationStatusWithWarningMessage = "LevelDeviceConfigurationStatusWithWarningMessage";
        public const string MessagePasteInsideNonFinalCopy = "MessagePasteInsideNonFinalCopy";
        public const string PalladiomThermostatBACnetRetainedInformationMessage = "PalladiomThermostatBACnetRetainedInformationMessage";
        public const string PedestalCannotBePasted = "PedestalCannotBePasted";
        public const string QRE_ColorChangeDialogMessage = "QRE_ColorChangeDialogMessage";
        public const string SHADEVALIDATION_0007 = "SHADEVALIDATION_0007";
        public const string SHADEVALIDATION_0008 = "SHADEVALIDATION_0008";
        public const string SHADE_HELPER_TEXT = "SHADE_HELPER_TEXT";
        public const string SureToDeleteShadeTemplate = "SureToDeleteShadeTemplate";
        public const string UnassignAssociatedZone = "UnassignAssociatedZone";
        public const string WARNING = "WARNING";
    }
}
