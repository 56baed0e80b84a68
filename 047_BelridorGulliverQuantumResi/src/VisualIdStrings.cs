/*
 * String table VisualIdStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the visual-id string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class VisualIdStrings
    {
        public const string EngraveingChangbeErrorPopUp = "EngraveingChangbeErrorPopUp";
        public const string QresiClearEngravingWarningMsg = "QresiClearEngravingWarningMsg";
        public const string QresiCustomEngravingOveridesStdEngravingMsg = "QresiCustomEngravingOveridesStdEngravingMsg";
        public const string QsuChangePalladiomEngraveOrderToStdRearBasedWarningMsg = "QsuChangePalladiomEngraveOrderToStdRearBasedWarningMsg";
        public const string QsuRearBasedFinishedColorWarningMsg = "QsuRearBasedFinishedColorWarningMsg";
    }
}
