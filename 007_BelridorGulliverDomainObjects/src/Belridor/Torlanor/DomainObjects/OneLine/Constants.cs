/*
 * Written for the build: OneLineShadePowerPanel and OneLineStandalonePowerPack compare counts and index lists
 * through this table, which the first commit declares nowhere. Each member is the number its name says. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public static class Constants
    {
        public const int Zero = 0;
        public const int One = 1;
    }
}
