/*
 * Reports the wattage of ballast key 0x52 for a light level from a constant table. The first read
 * of Instance creates the single object and loads the table, and GetValue always reads through
 * Instance. A level indexes the table directly, and anything past the last entry yields 0 W.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x52;
    /// </summary>
    internal class DeviceKey0x52BallastPowerCalculator {
        /// <summary>
        /// One shared instance; assigned only when Instance finds it still null.
        /// </summary>
        private static DeviceKey0x52BallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x52BallastPowerCalculator() { }

        private static DeviceKey0x52BallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x52BallastPowerCalculator created = new DeviceKey0x52BallastPowerCalculator();
                    // Level 0 gives 1.46, level 1 gives 14.5 and level 2 gives 14.61, about 0.11 W
                    // per step at the low end, and the last entry is 45.4.
                    created.powerData = new float[] {
                     1.46f, 14.5f, 14.61f, 14.73f, 14.84f, 14.95f, 15.06f, 15.18f, 15.29f, 15.4f, 15.51f,
                            15.63f, 15.74f, 15.85f, 15.96f, 16.08f, 16.19f, 16.3f, 16.41f, 16.53f, 16.64f, 16.75f,
                            16.86f, 16.98f, 17.09f, 17.2f, 17.36f, 17.53f, 17.69f, 17.85f, 18.01f, 18.18f, 18.34f,
                            18.5f, 18.66f, 18.83f, 18.99f, 19.15f, 19.31f, 19.48f, 19.64f, 19.8f, 20.01f, 20.22f,
                            20.43f, 20.64f, 20.85f, 21.06f, 21.27f, 21.48f, 21.69f, 21.9f, 22.07f, 22.25f, 22.42f,
                            22.59f, 22.76f, 22.94f, 23.11f, 23.28f, 23.45f, 23.63f, 23.8f, 23.98f, 24.16f, 24.33f,
                            24.51f, 24.69f, 24.87f, 25.04f, 25.22f, 25.4f, 25.67f, 25.94f, 26.21f, 26.49f, 26.76f,
                            27.03f, 27.3f, 27.57f, 27.83f, 28.1f, 28.37f, 28.63f, 28.9f, 29.22f, 29.53f, 29.85f,
                            30.17f, 30.48f, 30.8f, 31.18f, 31.55f, 31.93f, 32.3f, 32.58f, 32.86f, 33.14f, 33.42f,
                            33.7f, 34.18f, 34.65f, 35.13f, 35.6f, 35.96f, 36.32f, 36.68f, 37.04f, 37.4f, 37.86f,
                            38.31f, 38.77f, 39.23f, 39.69f, 40.14f, 40.6f, 41f, 41.4f, 41.8f, 42.2f, 42.6f, 43f,
                            43.4f, 43.8f, 44.2f, 44.6f, 45f, 45.4f
                    };
                    // The cached count is the exclusive upper bound that GetValue uses for valid
                    // levels.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// The level is a uint, so only the upper bound needs checking before indexing.
        /// </summary>
        public static float GetValue(uint lightLevel) {
            DeviceKey0x52BallastPowerCalculator instance = Instance;
            // Levels at or past the length, including values near uint.MaxValue compared as long,
            // return 0.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // In-range read; for example, GetValue(1) returns 14.5.
            return instance.powerData[lightLevel];
        }
    }
}
