/*
 * Reports the power drawn by ballast key 0x4B at a given light level, taken from a table held by a
 * single lazily created instance. Instance builds the object and fills the table on first access;
 * GetValue reads through it, rejects levels at or beyond the table length with 0, and otherwise
 * returns the entry at that index.
 */
#region


#endregion

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator {
    /// <summary>
    ///     This class is a memory efficient data based calculator for power calculation.
    ///     Calculation gives wattage based on fader level.
    ///     Ballast key 0x4B;
    /// </summary>
    internal class DeviceKey0x4BBallastPowerCalculator {
        private static DeviceKey0x4BBallastPowerCalculator instance;

        private float[]? powerData;
        private int powerDataLength;

        /// <summary>
        /// The constructor is private, so the only instance is the one that Instance creates and
        /// fills.
        /// </summary>
        private DeviceKey0x4BBallastPowerCalculator() { }

        private static DeviceKey0x4BBallastPowerCalculator Instance {
            get {
                if (instance == null) {
                    DeviceKey0x4BBallastPowerCalculator created = new DeviceKey0x4BBallastPowerCalculator();
                    // This ballast has the lowest draw per step of these tables at the low end:
                    // level 1 maps to 9.58 and level 2 to 9.66, about 0.08 W per level, while
                    // level 0 maps to 1.46.
                    created.powerData = new float[] {
                        1.46f, 9.58f, 9.66f, 9.74f, 9.82f, 9.9f, 9.98f, 10.06f, 10.14f, 10.22f, 10.3f, 10.38f, 10.46f,
                        10.54f, 10.62f, 10.7f, 10.78f,
                        10.86f, 10.93f, 11.01f, 11.09f, 11.17f, 11.25f, 11.33f, 11.41f, 11.49f, 11.61f, 11.73f, 11.85f,
                        11.97f, 12.09f, 12.21f,
                        12.33f, 12.46f, 12.58f, 12.7f, 12.82f, 12.94f, 13.06f, 13.18f, 13.3f, 13.42f, 13.58f, 13.75f,
                        13.92f, 14.08f, 14.25f, 14.41f, 14.58f, 14.74f,
                        14.91f, 15.08f, 15.22f, 15.36f, 15.51f, 15.65f, 15.79f, 15.94f, 16.08f, 16.22f, 16.37f, 16.51f,
                        16.66f, 16.79f, 16.93f, 17.07f, 17.21f, 17.34f,
                        17.48f, 17.62f, 17.76f, 17.89f, 18.08f, 18.26f, 18.44f, 18.62f, 18.81f, 18.99f, 19.17f, 19.35f,
                        19.53f, 19.71f, 19.89f, 20.07f, 20.25f, 20.48f,
                        20.7f, 20.93f, 21.15f, 21.38f, 21.6f, 21.91f, 22.23f, 22.54f, 22.85f, 23.01f, 23.17f, 23.34f,
                        23.5f, 23.66f, 24.28f, 24.89f, 25.51f, 26.12f,
                        26.21f, 26.31f, 26.4f, 26.5f, 26.59f, 26.95f, 27.3f, 27.66f, 28.01f, 28.37f, 28.72f, 29.08f,
                        29.32f, 29.55f, 29.79f, 30.03f, 30.26f, 30.5f,
                        30.82f, 31.13f, 31.45f, 31.77f, 32.08f, 32.4f
                    };
                    // Set right after the array, so the bound that GetValue checks always matches
                    // the table that was built.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        public static float GetValue(uint lightLevel) {
            DeviceKey0x4BBallastPowerCalculator instance = Instance;
            // The int length is compared with a uint level in long arithmetic, so no level can
            // wrap below the bound.
            if (lightLevel >= instance.powerDataLength) {
                return 0;
            }
            // For example, GetValue(1) returns 9.58, and any level past the last index never
            // reaches this line.
            return instance.powerData[lightLevel];
        }
    }
}
