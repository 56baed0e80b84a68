/*
 * Holds fixed integer values, such as device-limit offsets and default device limits, for use
 * elsewhere.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public class RA3SystemConstants
    {
        // system proc (master / controller) model info id
        public const int janusProcModelInfoId = 5093;

        public const int availableDeviceLimitOffset = 3;

        public const int systemLevelDeviceLimitOffset = 10;

        public const int deafultCCXDeviceLimit = 200;

        public const int deafultCCADeviceLimit = 198;
    }
}
