/*
 * Gives the wattage that ballast key 0x49 draws at a light level by reading a fixed table whose
 * index is the level. GetValue gets the single shared instance through Instance, which builds the
 * table the first time it is read. It then checks the level against the cached length and returns
 * that entry, or 0 watts for any level past the end.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x49.
    /// </summary>
    internal class DeviceKey0x49BallastPowerCalculator {
        private static DeviceKey0x49BallastPowerCalculator instance;

        /// <summary>
        /// Entry n is the wattage at level n. Entry 0 is 1.46 and entry 1 is already 15.66; after
        /// that the values climb in small steps to 47.25 at index 127.
        /// </summary>
        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x49BallastPowerCalculator() { }

        private static DeviceKey0x49BallastPowerCalculator Instance {
            get {

                if (instance == null) {
                    DeviceKey0x49BallastPowerCalculator created = new DeviceKey0x49BallastPowerCalculator();

                    created.powerData = new float[] {
                        1.46F, 15.66F, 15.77F, 15.89F, 16.01F, 16.13F, 16.25F, 16.36F, 16.48F, 16.6F, 16.72F, 16.84F,
                        16.95F, 17.07F, 17.19F,
                        17.31F, 17.42F, 17.54F, 17.66F, 17.78F, 17.9F, 18.01F, 18.13F, 18.25F, 18.37F, 18.49F, 18.66F,
                        18.84F, 19.02F, 19.2F,
                        19.38F, 19.56F, 19.73F, 19.91F, 20.09F, 20.27F, 20.45F, 20.63F, 20.8F, 20.98F, 21.16F, 21.34F,
                        21.58F, 21.82F, 22.07F, 22.31F, 22.55F, 22.79F, 23.03F, 23.28F, 23.52F, 23.76F, 23.92F, 24.09F,
                        24.25F, 24.42F, 24.58F, 24.75F, 24.91F, 25.08F, 25.24F, 25.41F, 25.57F, 25.77F, 25.97F, 26.16F,
                        26.36F, 26.56F, 26.76F, 26.95F, 27.15F, 27.35F, 27.66F, 27.98F, 28.29F, 28.6F, 28.91F, 29.23F,
                        29.54F, 29.79F, 30.04F, 30.29F, 30.54F, 30.79F, 31.04F, 31.33F, 31.62F, 31.91F, 32.19F, 32.48F,
                        32.77F, 33.15F, 33.52F, 33.9F, 34.27F, 34.56F, 34.86F, 35.15F, 35.45F, 35.74F, 36.33F, 36.93F,
                        37.52F, 38.11F, 38.38F, 38.66F, 38.93F, 39.21F, 39.48F, 39.82F, 40.15F, 40.49F, 40.83F, 41.17F,
                        41.5F, 41.84F, 42.27F, 42.69F, 43.12F, 43.54F, 43.97F, 44.39F, 44.87F, 45.34F, 45.82F, 46.3F,
                        46.77F, 47.25F
                    };
                    // The length is cached once so GetValue can bounds-check against a field. This
                    // table has 128 entries, so levels 0 to 127 give a table value.
                    created.powerDataLength = created.powerData.Length;

                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x49BallastPowerCalculator instance = Instance;
            // Both operands widen to long, so a uint level as large as uint.MaxValue is compared
            // exactly and returns 0 rather than wrapping.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // Only reached with lightLevel below the length, so the uint index is always in range;
            // for example, level 2 returns 15.77.
            return instance.powerData[lightLevel];
        }
    }
}
