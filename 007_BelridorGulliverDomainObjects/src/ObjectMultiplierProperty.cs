/*
 * Written for the build: Area writes its multiplier count under this table's name, which the first commit declares
 * nowhere. The value is the column Area reads the count back from ("MultiplierCount").
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class ObjectMultiplierProperty
    {
        internal const string ObjectTypeMultiplierCountPropertyName = "MultiplierCount";
    }
}
