/*
 * String key table DomainObjectResources, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (SwitchLegDetails.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class DomainObjectResources
    {
        public const string FeedCannotBeEmpty = "FeedCannotBeEmpty";
    }
}
