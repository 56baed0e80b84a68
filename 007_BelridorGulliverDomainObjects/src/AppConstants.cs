/*
 * Written for the build: Led's writer takes the design revision it stores from this table, which the first commit
 * declares nowhere. The value is the design revision that the other domain objects write, 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class AppConstants
    {
        public const ushort CurrentDBVersion = 1;
    }
}
