/*
 * String table QuantumResiI18NStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the program's string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiI18NStrings
    {
        public const string CannotDragDeviceAssignedToAnotherArea = "CannotDragDeviceAssignedToAnotherArea";
        public const string CannotDropDevice = "CannotDropDevice";
        public const string CannotDropDropDueToNoPowerSupplyAvailable = "CannotDropDropDueToNoPowerSupplyAvailable";
    }
}
