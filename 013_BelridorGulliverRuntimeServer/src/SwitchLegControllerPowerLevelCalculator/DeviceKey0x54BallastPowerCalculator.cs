/*
 * Gives the power drawn by ballast key 0x54 at a light level by reading one entry of a constant
 * wattage table. The table is built once, on the single instance that Instance creates on first
 * access. GetValue fetches that instance, returns 0 for any level at or beyond the table length,
 * and otherwise returns the entry at the level's index.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x54;
    /// </summary>
    internal class DeviceKey0x54BallastPowerCalculator {
        /// <summary>
        /// The shared calculator; created lazily by Instance and kept for later calls.
        /// </summary>
        private static DeviceKey0x54BallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x54BallastPowerCalculator() { }

        private static DeviceKey0x54BallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x54BallastPowerCalculator created = new DeviceKey0x54BallastPowerCalculator();
                    // The index equals the light level: 0 gives 1.46, 1 gives 12.3 and 2 gives
                    // 12.38, and the values rise to 35.5 at the last index.
                    created.powerData = new float[] {
                      1.46f, 12.3f, 12.38f, 12.46f, 12.54f, 12.62f, 12.7f, 12.78f, 12.85f, 12.93f, 13.01f, 13.09f, 13.17f, 13.25f, 13.33f, 13.41f,
                            13.49f, 13.57f, 13.65f, 13.73f, 13.8f, 13.88f, 13.96f, 14.04f, 14.12f, 14.2f, 14.33f, 14.46f, 14.59f, 14.73f, 14.86f, 14.99f,
                            15.12f, 15.25f, 15.38f, 15.51f, 15.64f, 15.78f, 15.91f, 16.04f, 16.17f, 16.3f, 16.45f, 16.6f, 16.75f, 16.9f, 17.05f, 17.2f, 17.35f,
                            17.5f, 17.65f, 17.8f, 17.93f, 18.05f, 18.18f, 18.31f, 18.44f, 18.56f, 18.69f, 18.82f, 18.95f, 19.07f, 19.2f, 19.33f, 19.47f, 19.6f,
                            19.73f, 19.87f, 20f, 20.13f, 20.27f, 20.4f, 20.59f, 20.77f, 20.96f, 21.14f, 21.33f, 21.51f, 21.7f, 21.87f, 22.03f, 22.2f, 22.37f,
                            22.53f, 22.7f, 22.92f, 23.13f, 23.35f, 23.57f, 23.78f, 24f, 24.28f, 24.55f, 24.83f, 25.1f, 25.28f, 25.46f, 25.64f, 25.82f, 26f, 26.3f,
                            26.6f, 26.9f, 27.2f, 27.46f, 27.72f, 27.98f, 28.24f, 28.5f, 28.84f, 29.19f, 29.53f, 29.87f, 30.21f, 30.56f, 30.9f, 31.25f, 31.6f,
                            31.95f, 32.3f, 32.65f, 33f, 33.42f, 33.83f, 34.25f, 34.67f, 35.08f, 35.5f
                    };
                    // This count is the bound GetValue uses to separate levels that have a table
                    // entry from those that return 0.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x54BallastPowerCalculator instance = Instance;
            // The comparison widens both sides to long, so no uint level can wrap; any level out
            // of range returns 0 W.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // Only levels inside the table get here; for example, GetValue(2) returns 12.38.
            return instance.powerData[lightLevel];
        }
    }
}
