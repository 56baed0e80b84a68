/*
 * Finds the power that ballast key 0x51 draws at a light level with a single array read. Instance
 * lazily builds the only instance and fills its wattage table. GetValue takes that instance, sends
 * levels beyond the table to 0 W, and returns the entry at the level's index otherwise.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x51;
    /// </summary>
    internal class DeviceKey0x51BallastPowerCalculator {
        /// <summary>
        /// The shared calculator; stays null until Instance first runs.
        /// </summary>
        private static DeviceKey0x51BallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x51BallastPowerCalculator() { }

        private static DeviceKey0x51BallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x51BallastPowerCalculator created = new DeviceKey0x51BallastPowerCalculator();
                    // Entry n is the wattage at level n: 0 gives 1.46, 1 gives 16.5 and 2 gives
                    // 16.76, ending at 86.1 at the highest index.
                    created.powerData = new float[] {
                      1.46f, 16.5f, 16.76f, 17.03f, 17.29f, 17.55f, 17.81f, 18.08f, 18.34f, 18.6f, 18.86f,
                            19.13f, 19.39f, 19.65f, 19.91f, 20.18f, 20.44f, 20.7f, 20.96f, 21.23f, 21.49f, 21.75f,
                            22.01f, 22.28f, 22.54f, 22.8f, 23.21f, 23.63f, 24.04f, 24.45f, 24.86f, 25.28f, 25.69f,
                            26.1f, 26.51f, 26.93f, 27.34f, 27.75f, 28.16f, 28.58f, 28.99f, 29.4f, 29.86f, 30.32f,
                            30.78f, 31.24f, 31.7f, 32.16f, 32.62f, 33.08f, 33.54f, 34f, 34.42f, 34.84f, 35.25f,
                            35.67f, 36.09f, 36.51f, 36.93f, 37.35f, 37.76f, 38.18f, 38.6f, 39.02f, 39.44f, 39.87f,
                            40.29f, 40.71f, 41.13f, 41.56f, 41.98f, 42.4f, 42.94f, 43.49f, 44.03f, 44.57f, 45.11f,
                            45.66f, 46.2f, 46.77f, 47.33f, 47.9f, 48.47f, 49.03f, 49.6f, 50.23f, 50.87f, 51.5f,
                            52.13f, 52.77f, 53.4f, 54.18f, 54.95f, 55.73f, 56.5f, 57.1f, 57.7f, 58.3f, 58.9f, 59.5f,
                            60.4f, 61.3f, 62.2f, 63.1f, 63.8f, 64.5f, 65.2f, 65.9f, 66.6f, 67.57f, 68.54f, 69.51f,
                            70.49f, 71.46f, 72.43f, 73.4f, 74.4f, 75.4f, 76.4f, 77.4f, 78.4f, 79.4f, 80.52f, 81.63f,
                            82.75f, 83.87f, 84.98f, 86.1f
                    };
                    // The length is stored once so that GetValue can bound levels without
                    // inspecting the array.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// Accepts any uint level; only levels below the cached length return a table value.
        /// </summary>
        public static float GetValue(uint lightLevel) {
            DeviceKey0x51BallastPowerCalculator instance = Instance;
            // The comparison is done in long, so a large uint level is rejected exactly and
            // returns 0 rather than causing an out-of-range read.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // For example, level 2 returns 16.76 W as stored, with no adjustment.
            return instance.powerData[lightLevel];
        }
    }
}
