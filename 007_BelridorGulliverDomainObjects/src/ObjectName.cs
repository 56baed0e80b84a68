/*
 * Written here from its caller: the short form property address map list names its new maps through
 * GetNextObjectName(ObjectName.SFPA), a base-name table the first commit declares nowhere. As the other string
 * tables written here, each member is a string equal to its own name; only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class ObjectName
    {
        internal const string SFPA = "SFPA";
    }
}
