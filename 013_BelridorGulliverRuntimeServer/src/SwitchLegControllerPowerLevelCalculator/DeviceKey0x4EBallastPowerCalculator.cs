/*
 * Returns the power drawn by ballast key 0x4E at a light level by indexing a fixed wattage table.
 * The table lives on a single instance that Instance creates and fills on first access. GetValue
 * obtains that instance, treats any level at or beyond the table length as drawing 0 W, and
 * otherwise returns the entry at that level.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x4E;
    /// </summary>
    internal class DeviceKey0x4EBallastPowerCalculator {
        /// <summary>
        /// Null until the first read of Instance; afterwards it keeps the populated table.
        /// </summary>
        private static DeviceKey0x4EBallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x4EBallastPowerCalculator() { }

        private static DeviceKey0x4EBallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x4EBallastPowerCalculator created = new DeviceKey0x4EBallastPowerCalculator();
                    // Entry n is the wattage at level n: 0 gives 1.46, 1 gives 12.1, 2 gives
                    // 12.34, rising about 0.24 W per level at the low end.
                    created.powerData = new float[] {
                       1.46f, 12.1f, 12.34f, 12.58f, 12.83f, 13.07f, 13.32f, 13.56f, 13.8f, 14.05f, 14.29f, 14.54f, 14.78f, 15.02f,
                        15.27f, 15.51f, 15.76f, 16f, 16.24f, 16.49f, 16.73f, 16.98f, 17.22f, 17.46f, 17.71f, 17.95f, 18.25f, 18.54f, 18.84f,
                        19.14f, 19.43f, 19.73f, 20.02f, 20.32f, 20.62f, 20.91f, 21.21f, 21.51f, 21.8f, 22.1f, 22.39f, 22.69f, 23.03f, 23.38f,
                        23.72f, 24.06f, 24.41f, 24.75f, 25.09f, 25.43f, 25.78f, 26.12f, 26.42f, 26.73f, 27.03f, 27.33f, 27.63f, 27.94f, 28.24f,
                        28.54f, 28.84f, 29.15f, 29.45f, 29.71f, 29.97f, 30.24f, 30.5f, 30.76f, 31.02f, 31.29f, 31.55f, 31.81f, 32.17f, 32.52f,
                        32.88f, 33.23f, 33.59f, 33.94f, 34.3f, 34.64f, 34.98f, 35.32f, 35.66f, 36f, 36.34f, 36.78f, 37.23f, 37.67f, 38.11f, 38.56f,
                        39f, 39.48f, 39.96f, 40.43f, 40.91f, 41.23f, 41.55f, 41.87f, 42.19f, 42.51f, 43.18f, 43.85f, 44.51f, 45.18f, 45.59f, 46.01f,
                        46.42f, 46.84f, 47.25f, 47.82f, 48.4f, 48.97f, 49.55f, 50.12f, 50.7f, 51.27f, 51.85f, 52.42f, 53f, 53.57f, 54.15f, 54.72f, 55.38f,
                        56.04f, 56.7f, 57.36f, 58.02f, 58.68f

                    };
                    // GetValue relies on this count to decide which levels have a table entry.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x4EBallastPowerCalculator instance = Instance;
            // The uint level and int length are compared in long arithmetic, so an oversized level
            // returns 0 instead of indexing past the array.
            if (lightLevel >= instance.powerDataLength) {
                return 0f;
            }
            // A direct read with no rounding; for example, level 1 yields exactly 12.1.
            return instance.powerData[lightLevel];
        }
    }
}
