/*
 * String table VisualIds: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class VisualIds
    {
        public const string CancelLowercaseString = "CancelLowercaseString";
        public const string CancelString = "CancelString";
        public const string DontSaveString = "DontSaveString";
        public const string SaveString = "SaveString";
        public const string VerifyTuningSettingsForVerifyTrim = "VerifyTuningSettingsForVerifyTrim";
    }
}
