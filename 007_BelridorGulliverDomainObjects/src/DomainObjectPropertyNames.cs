/*
 * Written for the build: GraphicalSheet names the property that a rule validates through this table, which the
 * first commit declares nowhere. Each value is the member's own name. Only the members that the callers name are
 * listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DomainObjectPropertyNames
    {
        public const string Name = "Name";
    }
}
