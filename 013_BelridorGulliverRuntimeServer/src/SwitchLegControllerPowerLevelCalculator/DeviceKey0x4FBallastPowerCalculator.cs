/*
 * Provides the wattage for ballast key 0x4F at a light level from a constant table, reading one
 * entry per call. Instance constructs the single object and loads its table the first time it is
 * read. GetValue goes through Instance, returns 0 for levels the table does not cover, and
 * otherwise returns the entry at that index.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x4F;
    /// </summary>
    internal class DeviceKey0x4FBallastPowerCalculator {
        /// <summary>
        /// The single shared object; created and filled only in Instance.
        /// </summary>
        private static DeviceKey0x4FBallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x4FBallastPowerCalculator() { }

        private static DeviceKey0x4FBallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x4FBallastPowerCalculator created = new DeviceKey0x4FBallastPowerCalculator();
                    // This table climbs steeply at the start, 20.4, 22.1 and 23.9 for levels 1 to
                    // 3, and reaches 112.1 at the last index; level 0 is 1.46.
                    created.powerData = new float[] {
                      1.46f, 20.4f, 22.1f, 23.9f, 25.6f, 27.3f, 29f, 30.8f, 32.5f, 34.1f, 35.6f, 37.2f, 38.7f, 40.3f, 41.8f, 43.4f,
                            44.4f, 45.4f, 46.4f, 47.4f, 48.4f, 49.4f, 50.2f, 51f, 51.8f, 52.6f, 53.4f, 54.2f, 55f, 55.8f, 56.4f, 56.9f, 57.5f, 58f,
                            58.6f, 59.1f, 59.7f, 60.4f, 61.1f, 61.8f, 62.4f, 63.1f, 63.8f, 64.5f, 65.1f, 65.6f, 66.2f, 66.8f, 67.4f, 67.9f, 68.5f, 69.1f,
                            69.7f, 70.2f, 70.8f, 71.4f, 72f, 72.5f, 73.1f, 73.8f, 74.5f, 75.1f, 75.8f, 76.5f, 77f, 77.5f, 78f, 78.6f, 79.1f, 79.6f, 80f,
                            80.6f, 81.2f, 81.7f, 82.3f, 82.8f, 83.4f, 83.9f, 84.3f, 84.7f, 85.2f, 85.6f, 86f, 86.4f, 86.9f, 87.3f, 87.7f, 88.3f, 89f, 89.6f,
                            90.2f, 90.8f, 91.5f, 92.1f, 92.7f, 93.4f, 94f, 94.6f, 95.2f, 95.9f, 96.5f, 97f, 97.5f, 98f, 98.5f, 99f, 99.5f, 100.1f, 100.6f,
                            101.1f, 101.6f, 102.1f, 102.3f, 103.1f, 103.7f, 104.4f, 105f, 105.7f, 106.3f, 107f, 107.6f, 108.2f, 108.9f, 109.5f, 110.2f,
                            110.8f, 111.5f, 112.1f

                    };
                    // The stored count sets the exclusive upper limit for levels that GetValue
                    // maps to a table value.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x4FBallastPowerCalculator instance = Instance;
            // Levels at or beyond the length, even near uint.MaxValue, give 0 W, since the
            // comparison is done in long.
            if (lightLevel >= instance.powerDataLength) {
                return 0f;
            }
            // For example, level 2 returns 22.1.
            return instance.powerData[lightLevel];
        }
    }
}
