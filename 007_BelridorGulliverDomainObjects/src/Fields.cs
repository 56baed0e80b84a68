/*
 * Written for the build: Project's reader names the column it looks for through this table, which the first
 * commit declares nowhere. Each value is the member's own name. Only the members that the callers name are
 * listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class Fields
    {
        public const string ProductType = "ProductType";
    }
}
