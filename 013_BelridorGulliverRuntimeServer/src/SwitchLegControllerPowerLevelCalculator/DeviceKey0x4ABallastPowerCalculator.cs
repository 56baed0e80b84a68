/*
 * Turns a light level into the watts drawn by ballast key 0x4A with one array read, with no
 * interpolation between levels. The first call to GetValue goes through Instance, which creates
 * the only instance and fills its table; every later call reuses that table. Levels inside the
 * table return their entry, and levels past it return 0.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x4A.
    /// </summary>
    internal class DeviceKey0x4ABallastPowerCalculator {
        /// <summary>
        /// Stays null until Instance is first read. After that, the same object and table serve
        /// every GetValue call.
        /// </summary>
        private static DeviceKey0x4ABallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x4ABallastPowerCalculator() { }

        private static DeviceKey0x4ABallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x4ABallastPowerCalculator created = new DeviceKey0x4ABallastPowerCalculator();

                    // The table has 128 entries and the index is the light level: level 0 gives
                    // 1.46, level 1 gives 16.28 and level 127 gives 63.32.
                    created.powerData = new float[] {
                        1.46F, 16.28F, 16.44F, 16.61F, 16.77F, 16.93F, 17.1F, 17.26F, 17.43F, 17.59F, 17.75F, 17.92F,
                        18.08F, 18.24F, 18.41F,
                        18.57F, 18.74F, 18.9F, 19.06F, 19.23F, 19.39F, 19.55F, 19.72F, 19.88F, 20.05F, 20.21F, 20.5F,
                        20.78F, 21.07F, 21.36F,
                        21.64F, 21.93F, 22.21F, 22.5F, 22.79F, 23.07F, 23.36F, 23.65F, 23.93F, 24.22F, 24.5F, 24.79F,
                        25.13F, 25.47F, 25.81F, 26.15F, 26.49F, 26.83F, 27.17F, 27.51F, 27.85F, 28.19F, 28.48F, 28.77F,
                        29.07F, 29.36F, 29.65F, 29.94F, 30.23F, 30.52F, 30.82F, 31.11F, 31.4F, 31.67F, 31.93F, 32.2F,
                        32.46F, 32.73F, 32.99F, 33.26F, 33.52F, 33.79F, 34.2F, 34.61F, 35.02F, 35.44F, 35.85F, 36.26F,
                        36.67F, 37.07F, 37.46F, 37.86F, 38.26F, 38.65F, 39.05F, 39.5F, 39.94F, 40.39F, 40.84F, 41.28F,
                        41.73F, 42.29F, 42.85F, 43.4F, 43.96F, 44.35F, 44.74F, 45.13F, 45.52F, 45.91F, 46.72F, 47.54F,
                        48.35F, 49.16F, 49.67F, 50.19F, 50.7F, 51.22F, 51.73F, 52.26F, 52.79F, 53.32F, 53.85F, 54.38F,
                        54.91F, 55.44F, 56.03F, 56.61F, 57.2F, 57.78F, 58.37F, 58.95F, 59.68F, 60.41F, 61.14F, 61.86F,
                        62.59F, 63.32F
                    };
                    // GetValue compares against this cached count rather than reading the array's
                    // length on each call.
                    created.powerDataLength = created.powerData.Length;

                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x4ABallastPowerCalculator instance = Instance;
            // Level 128 or higher fails this test and reports 0 watts, which is less than the 1.46
            // reported at level 0.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // The index is the level itself, with no scaling or rounding, so GetValue(2) returns
            // exactly 16.44.
            return instance.powerData[lightLevel];
        }
    }
}
