/*
 * The database's default numeric value, which the catalogue's enums take for their unknown or
 * unspecified member (TopTreatment, WarrantyDurationType, WallboxWireType, WallboxCapacityType).
 * Declared nowhere in the first commit; written from its callers.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public static class TypeHelpers
    {
        public const int SQLDBDefaultNumericValue = 0;
    }
}
