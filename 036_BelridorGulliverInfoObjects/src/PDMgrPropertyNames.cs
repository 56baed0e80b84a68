/*
 * Written for the build: GraphicalSheet names the property that a rule validates through this table, which
 * the first commit declares nowhere. Each member is the property's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.InfoObjects
{
    public static class PDMgrPropertyNames
    {
        public const string FloorHeight = "FloorHeight";
    }
}
