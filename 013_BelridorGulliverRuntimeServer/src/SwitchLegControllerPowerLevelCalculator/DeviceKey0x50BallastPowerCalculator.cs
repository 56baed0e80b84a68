/*
 * Computes the watts drawn by ballast key 0x50 at a light level by direct lookup in a fixed table.
 * The table belongs to a single instance that Instance creates and fills when it is first read, so
 * the first call to GetValue pays the setup cost. Every call returns the entry indexed by the
 * level, or 0 if the level lies past the end of the table.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x50;
    /// </summary>
    internal class DeviceKey0x50BallastPowerCalculator {
        /// <summary>
        /// Null before the first access to Instance; it is never reset afterwards.
        /// </summary>
        private static DeviceKey0x50BallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x50BallastPowerCalculator() { }

        private static DeviceKey0x50BallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x50BallastPowerCalculator created = new DeviceKey0x50BallastPowerCalculator();
                    // The index is the light level: level 0 gives 1.46, level 1 gives 18.1 and
                    // level 2 gives 18.34, and the values rise to 88.1 at the last index.
                    created.powerData = new float[] {
                     1.46f, 18.1f, 18.34f, 18.58f, 19.79f, 20.03f, 20.28f, 20.52f, 20.76f, 21f, 21.24f, 21.48f,
                            21.73f, 21.97f, 22.21f, 22.45f, 22.69f, 22.93f, 23.18f, 23.42f, 23.66f, 23.9f, 24.28f, 24.65f,
                            25.03f, 25.4f, 25.78f,
                            26.15f, 26.53f, 26.9f, 27.28f, 27.65f, 28.03f, 28.4f, 28.78f, 29.15f, 29.53f, 29.9f,
                            30.39f, 30.88f, 31.37f,
                            31.86f, 32.35f, 32.84f, 33.33f, 33.82f, 34.31f, 34.8f, 35.25f, 35.69f, 36.14f, 36.58f,
                            37.03f, 37.47f, 37.92f,
                            38.36f, 38.81f, 39.25f, 39.7f, 40.19f, 40.68f, 41.17f, 41.66f, 42.14f, 42.63f, 43.12f,
                            43.61f, 44.1f, 44.71f,
                            45.33f, 45.94f, 46.56f, 47.17f, 47.79f, 48.4f, 48.93f, 49.47f, 50f, 50.53f, 51.07f,
                            51.6f, 52.18f, 52.77f,
                            53.35f, 53.93f, 54.52f, 55.1f, 55.8f, 56.5f, 57.2f, 57.9f, 58.5f, 59.1f, 59.7f, 60.3f,
                            60.9f, 61.83f, 62.75f,
                            63.68f, 64.6f, 65.3f, 66f, 66.7f, 67.4f, 68.1f, 69.09f, 70.07f, 71.06f, 72.04f, 73.03f,
                            74.01f, 75f, 76.05f,
                            77.1f, 78.15f, 79.2f, 80.25f, 81.3f, 82.43f, 83.57f, 84.7f, 85.83f, 86.97f, 88.1f
                    };
                    // Caching the length gives GetValue a fixed bound to test levels against.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x50BallastPowerCalculator instance = Instance;
            // Comparing the uint level with the int length in long arithmetic means no level can
            // wrap to a small value; anything out of range yields 0.
            if (lightLevel >= instance.powerDataLength) {
                return 0f;
            }
            // Only in-range levels reach this read; for example, GetValue(1) gives 18.1.
            return instance.powerData[lightLevel];
        }
    }
}
