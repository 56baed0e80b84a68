/*
 * Holds four uint property IDs, 1 to 4; as const fields, they are compiled into each caller.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public static class ATPMMockObjectProperties
    {
        public const uint ExtendedObjectID = 1; // I2
        public const uint OnPresetID = 2; // I2
        public const uint OffPresetID = 3; // I2
        public const uint DoubleTapPresetID = 4; // I2
    }
}
