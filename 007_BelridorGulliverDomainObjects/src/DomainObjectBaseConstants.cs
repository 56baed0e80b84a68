/*
 * Written for the build: SensorLinkAssociation names its properties through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DomainObjectBaseConstants
    {
        public const string AssociatedSensor = "AssociatedSensor";
    }
}
