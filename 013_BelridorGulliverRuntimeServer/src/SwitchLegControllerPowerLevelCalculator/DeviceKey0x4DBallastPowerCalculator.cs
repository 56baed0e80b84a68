/*
 * Maps a light level to the watts drawn by ballast key 0x4D through a single table built the first
 * time Instance is read. GetValue fetches that shared instance, returns 0 for levels at or beyond
 * the table length, and otherwise returns the table entry whose index is the level.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x4D;
    /// </summary>
    internal class DeviceKey0x4DBallastPowerCalculator {
        /// <summary>
        /// Holds the one instance; assigned only inside Instance, when it is still null.
        /// </summary>
        private static DeviceKey0x4DBallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x4DBallastPowerCalculator() { }

        private static DeviceKey0x4DBallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x4DBallastPowerCalculator created = new DeviceKey0x4DBallastPowerCalculator();
                    // The values here carry one decimal place: level 1 gives 14.5 and level 2
                    // gives 14.6, while level 0 gives 1.46.
                    created.powerData = new float[] {
                       1.46f, 14.5f, 14.6f, 14.8f, 15f, 15.2f, 15.3f, 15.5f, 15.7f, 15.9f, 16f, 16.2f, 16.4f, 16.5f, 16.7f, 16.9f,
                            17.1f, 17.2f, 17.4f, 17.6f, 17.8f, 17.9f, 18.1f, 18.3f, 18.4f, 18.6f, 18.9f, 19.2f, 19.5f, 19.7f, 20f, 20.3f,
                            20.6f, 20.9f, 21.2f, 21.4f, 21.7f, 22f, 22.3f, 22.6f, 22.8f, 23.1f, 23.4f, 23.8f, 24.1f, 24.4f, 24.7f, 25f, 25.4f,
                        25.7f, 26f, 26.3f, 26.6f, 26.9f, 27.2f, 27.4f, 27.7f, 28f, 28.3f, 28.5f, 28.8f, 29.1f, 29.4f, 29.7f, 30f, 30.3f,
                        30.5f, 30.8f, 31.1f, 31.4f, 31.7f, 32f, 32.4f, 32.9f, 33.3f, 33.7f, 34.2f, 34.6f, 35f, 35.4f, 35.7f, 36f, 36.4f, 36.7f,
                        37f, 37.4f, 37.8f, 38.2f, 38.6f, 38.9f, 39.3f, 39.9f, 40.5f, 41.1f, 41.7f, 42.1f, 42.6f, 43f, 43.5f, 43.9f, 44.6f, 45.3f, 46f,
                        46.7f, 47f, 47.4f, 47.7f, 48.1f, 48.4f, 49f, 49.6f, 50.2f, 50.8f, 51.3f, 51.9f, 52.5f, 53.1f, 53.6f, 54.2f, 54.8f, 55.3f, 55.9f, 56.6f, 57.3f, 58f, 58.6f, 59.3f, 60f

                    };
                    // This cached count is the exclusive upper bound for valid levels in GetValue.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x4DBallastPowerCalculator instance = Instance;
            // The level is compared as a long against the int length, so large uint values fall
            // into this branch instead of wrapping.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // GetValue(3) reads index 3 and returns 14.8; there is no interpolation between
            // entries.
            return instance.powerData[lightLevel];
        }
    }
}
