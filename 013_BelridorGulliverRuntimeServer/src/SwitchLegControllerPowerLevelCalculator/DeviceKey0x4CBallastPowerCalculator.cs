/*
 * Looks up the wattage of ballast key 0x4C for a light level in a constant table, indexed directly
 * by the level. Instance creates the single object and loads its table on first use. GetValue
 * always goes through Instance, so callers never see an empty table. Out-of-range levels
 * short-circuit to 0 before the array is touched.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x4C;
    /// </summary>
    internal class DeviceKey0x4CBallastPowerCalculator {
        /// <summary>
        /// Shared across all calls; null only before the first read of Instance.
        /// </summary>
        private static DeviceKey0x4CBallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x4CBallastPowerCalculator() { }

        private static DeviceKey0x4CBallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x4CBallastPowerCalculator created = new DeviceKey0x4CBallastPowerCalculator();
                    // Index equals light level: 0 gives 1.46, 1 gives 14.47, 2 gives 14.64, and
                    // the values keep rising up to 60.01 at the last index.
                    created.powerData = new float[] {
                        1.46F, 14.47F, 14.64F, 14.81F, 14.99F, 15.16F, 15.33F, 15.5F, 15.68F, 15.85F, 16.02F, 16.2F,
                        16.37F, 16.54F, 16.72F, 16.89F, 17.06F,
                        17.23F, 17.41F, 17.58F, 17.75F, 17.93F, 18.1F, 18.27F, 18.45F, 18.62F, 18.9F, 19.18F, 19.46F,
                        19.74F, 20.02F, 20.31F, 20.59F, 20.87F,
                        21.15F, 21.43F, 21.71F, 21.99F, 22.28F, 22.56F, 22.84F, 23.12F, 23.44F, 23.76F, 24.08F, 24.4F,
                        24.73F, 25.05F, 25.37F, 25.69F, 26.01F, 26.33F,
                        26.61F, 26.88F, 27.16F, 27.44F, 27.72F, 27.99F, 28.27F, 28.55F, 28.83F, 29.1F, 29.38F, 29.67F,
                        29.96F, 30.25F, 30.54F, 30.83F, 31.12F, 31.41F,
                        31.7F, 31.99F, 32.42F, 32.86F, 33.29F, 33.72F, 34.15F, 34.59F, 35.02F, 35.36F, 35.69F, 36.03F,
                        36.37F, 36.7F, 37.04F, 37.42F, 37.8F, 38.18F,
                        38.56F, 38.94F, 39.32F, 39.91F, 40.5F, 41.08F, 41.67F, 42.12F, 42.57F, 43.01F, 43.46F, 43.91F,
                        44.6F, 45.3F, 45.99F, 46.68F, 47.03F, 47.37F,
                        47.72F, 48.06F, 48.41F, 49F, 49.58F, 50.17F, 50.75F, 51.34F, 51.92F, 52.51F, 53.08F, 53.64F,
                        54.21F, 54.78F, 55.34F, 55.91F, 56.59F, 57.28F,
                        57.96F, 58.64F, 59.33F, 60.01F
                    };
                    // Caching the length lets the range check in GetValue use a plain field.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// Callers pass the level as a uint, so negative levels cannot occur and only the upper
        /// bound needs checking.
        /// </summary>
        public static float GetValue(uint lightLevel) {
            DeviceKey0x4CBallastPowerCalculator instance = Instance;
            // Any level at or past the table length, including very large uint values, returns 0
            // watts.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // Reached only with an index inside the table; for example, level 1 returns 14.47 W.
            return instance.powerData[lightLevel];
        }
    }
}
