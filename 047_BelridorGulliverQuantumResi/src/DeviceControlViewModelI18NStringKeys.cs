/*
 * String table DeviceControlViewModelI18NStringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class DeviceControlViewModelI18NStringKeys
    {
        public const string CONFIRM_REMOVE_ALL_PRESET_ASSIGNMENTS = "CONFIRM_REMOVE_ALL_PRESET_ASSIGNMENTS";
    }
}
