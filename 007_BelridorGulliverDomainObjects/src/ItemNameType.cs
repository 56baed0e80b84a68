/*
 * Written for the build: OccupancyGroupList names its new groups with GetNextObjectName((int)ItemNameType.Number), the
 * list's base name with a number; the first commit declares the enum nowhere. The member's value is the number length
 * that GetNextObjectName(int numberLength) takes, inferred as three digits like IDPrefix.System.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal enum ItemNameType
    {
        Number = 3,
    }
}
