/*
 * String table U: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed (TroubleShootProcessorHelper.cs).
 */
namespace Belridor.Gulliver.QuantumResi.View.ViewHelpers
{
    public static class U
    {
        public const string IP_ADDRESS_FOR_PROC_WITH_SPACE = "IP_ADDRESS_FOR_PROC_WITH_SPACE";
        public const string SERIAL_NUMBER_WITH_SPACE = "SERIAL_NUMBER_WITH_SPACE";
    }
}
