/*
 * The IR keypad kits that IRKeypad tells apart: DeviceKits by model id (ModelInfo.Id), DeviceKitsTypes by
 * device class. Declared nowhere in the first commit; written from IRKeypad. No catalogue table of these
 * kits is in the first commit, so they take numbers of their own, above the ids and classes that 029 and
 * 036 name.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay
{
    public static class DeviceKits
    {
        public const uint SCSPSV = 0x1E000001;
        public const uint SCSPCCRL4B = 0x1E000002;
        public const uint SCSIRPX2B = 0x1E000003;
        public const uint SCSIRPX2BRL = 0x1E000004;
        public const uint SCSIRPX3B = 0x1E000005;
        public const uint SCSIRPX3BRL = 0x1E000006;
    }

    public static class DeviceKitsTypes
    {
        public const DeviceClass SPC1PS = (DeviceClass)0x1E010101;
    }
}
