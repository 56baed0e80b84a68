/*
 * Declared nowhere in the first commit; written from its caller (DevicePropertiesHelper, which
 * casts these levels into 036's ambient-light and contrast types to fill its choice lists, so each
 * level carries the value of the reference type's member it stands for). The levels count up from
 * the lowest: Level1 is Low, Level5 High; Palladiom's Level0 is its custom level, which the lists
 * show last.
 */
namespace Belridor.Gulliver.ModelViews
{
    public static class DbUtility
    {
        public enum PalladiomAmbientLightLevel
        {
            Level0 = 65536,
            Level1 = 256,
            Level2 = 555,
            Level3 = 1205,
            Level4 = 4443,
            Level5 = 16383,
        }

        public enum PalladiomIntensityContrastLevel
        {
            Level1 = 0x01,
            Level2 = 0x02,
            Level3 = 0x03,
        }

        public enum GrafikTHybridAmbientLightLevel
        {
            Level1 = 256,
            Level2 = 555,
            Level3 = 1205,
            Level4 = 4443,
            Level5 = 16383,
        }
    }
}
