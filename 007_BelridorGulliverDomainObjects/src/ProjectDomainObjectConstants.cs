/*
 * Written for the build: Area takes the first fixture assignment of a switch leg by this index, which the first
 * commit declares nowhere. FirstItemIndex is the first index of a list, 0.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ProjectDomainObjectConstants
    {
        public const int FirstItemIndex = 0;
    }
}
