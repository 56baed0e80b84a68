/*
 * Looks up the watts drawn by ballast key 0x53 at a given light level in a fixed table whose index
 * is the level. Instance creates the one object and fills the table the first time it is read.
 * GetValue then either returns the entry for the level or, when the level reaches past the table,
 * returns 0.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x53;
    /// </summary>
    internal class DeviceKey0x53BallastPowerCalculator {
        /// <summary>
        /// Null until Instance runs for the first time; afterwards it holds the single populated
        /// calculator.
        /// </summary>
        private static DeviceKey0x53BallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        private DeviceKey0x53BallastPowerCalculator() { }

        private static DeviceKey0x53BallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x53BallastPowerCalculator created = new DeviceKey0x53BallastPowerCalculator();
                    // This is the lowest-power table here: level 1 gives 8.4, level 2 gives 8.46
                    // and the last entry is 25.3, while level 0 gives 1.46.
                    created.powerData = new float[] {
                        1.46f, 8.4f, 8.46f, 8.52f, 8.58f, 8.63f, 8.69f, 8.75f, 8.81f, 8.87f, 8.93f, 8.98f, 9.04f, 9.1f, 9.16f, 9.22f,
                            9.28f, 9.33f, 9.39f, 9.45f, 9.51f, 9.57f, 9.63f, 9.68f, 9.74f, 9.8f, 9.89f, 9.98f, 10.06f, 10.15f, 10.24f, 10.33f,
                            10.41f, 10.5f, 10.59f, 10.68f, 10.76f, 10.85f, 10.94f, 11.03f, 11.11f, 11.2f, 11.3f, 11.4f, 11.5f, 11.6f, 11.7f, 11.8f,
                            11.9f, 12f, 12.1f, 12.2f, 12.3f, 12.4f, 12.5f, 12.6f, 12.7f, 12.8f, 12.9f, 13f, 13.1f, 13.2f, 13.3f, 13.38f, 13.46f, 13.53f,
                            13.61f, 13.69f, 13.77f, 13.84f, 13.92f, 14f, 14.14f, 14.29f, 14.43f, 14.57f, 14.71f, 14.86f, 15f, 15.12f, 15.23f, 15.35f, 15.47f,
                            15.58f, 15.7f, 15.87f, 16.03f, 16.2f, 16.37f, 16.53f, 16.7f, 16.9f, 17.1f, 17.3f, 17.5f, 17.64f, 17.78f, 17.92f, 18.06f, 18.2f, 18.43f,
                            18.65f, 18.88f, 19.1f, 19.3f, 19.5f, 19.7f, 19.9f, 20.1f, 20.34f, 20.59f, 20.83f, 21.07f, 21.31f, 21.56f, 21.8f, 22.08f, 22.37f, 22.65f,
                            22.93f, 23.22f, 23.5f, 23.8f, 24.1f, 24.4f, 24.7f, 25f, 25.3f
                    };
                    // Stored so that GetValue checks levels against a field rather than the
                    // array's length property.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x53BallastPowerCalculator instance = Instance;
            // The uint level and int length are compared in long arithmetic, so oversized levels
            // safely fall through to 0 W.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // For example, level 1 returns 8.4.
            return instance.powerData[lightLevel];
        }
    }
}
