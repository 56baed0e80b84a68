/*
 * String key table VisualIdKeys, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/Engraving/EngravingHelper.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class VisualIdKeys
    {
        public static class Button
        {
            public const string Message_VisualIdNotAvaialblein_PStoreResponse = "Message_VisualIdNotAvaialblein_PStoreResponse";
        }
    }
}
