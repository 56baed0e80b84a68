/*
 * Maps a light level to the power drawn by one ballast model, with one class per model, each
 * holding a fixed float table indexed by level. Callers use only the static GetValue of the class
 * for their model. GetValue fetches that class's single shared instance, which builds its table on
 * first use, and then reads the entry at the level. Levels at or past the end of a table return 0
 * rather than throwing. Every table here holds 1.46 at level 0 and jumps to a much higher value at
 * level 1, so level 0 never reads as zero power.
 */
using System;

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
    #region DeviceKey0x64BallastPowerCalculator

    /// <summary>
    /// Holds the level-to-power table for this class's model. Its private constructor means the
    /// only instance is the one Instance creates, and outside code reaches the table solely through
    /// GetValue.
    /// </summary>
    class DeviceKey0x64BallastPowerCalculator
    {
        /// <summary>
        /// Shared instance, null until the first read of Instance builds it. Every later call
        /// reuses it, so the table is allocated once and then only read.
        /// </summary>
        static DeviceKey0x64BallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        /// <summary>
        /// Cached count of entries in powerData, set straight after the table is filled. GetValue
        /// bounds-checks the level against it, so it has to equal powerData.Length for lookups to
        /// stay in range.
        /// </summary>
        int powerDataLength;

        /// <summary>
        /// Private so that no code outside the class can create a second table; Instance is the
        /// single place an object comes from.
        /// </summary>
        DeviceKey0x64BallastPowerCalculator() { }

        /// <summary>
        /// Returns the shared instance, filling its table and length on the first read only. Later
        /// reads find instance non-null and return it at once.
        /// </summary>
        static DeviceKey0x64BallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x64BallastPowerCalculator created = new DeviceKey0x64BallastPowerCalculator();
                    // Entry i is the power at light level i. This table has 128 entries, so levels
                    // 0 to 127 are valid: level 0 gives 1.46 and level 127 gives 115.10. Values
                    // creep from 13.46 at level 1 to 14.44 at level 39, then climb much faster
                    // toward the top.
                    created.powerData = new float[] { 1.46f, 13.46f, 13.46f, 13.47f, 13.47f, 13.47f, 13.48f, 13.48f, 13.48f, 13.48f, 13.49f, 13.49f, 13.49f, 13.50f, 13.50f, 13.54f, 13.57f, 13.61f, 13.64f, 13.68f, 13.72f, 13.75f, 13.79f, 13.82f, 13.86f, 13.89f, 13.93f, 13.97f, 14.01f, 14.05f, 14.09f, 14.13f, 14.17f, 14.20f, 14.24f, 14.28f, 14.32f, 14.36f, 14.40f, 14.44f, 14.52f, 14.60f, 14.68f, 14.76f, 14.84f, 14.92f, 15.00f, 15.08f, 15.16f, 15.24f, 15.32f, 15.40f, 15.57f, 15.75f, 15.92f, 16.10f, 16.27f, 16.44f, 16.62f, 16.79f, 16.96f, 17.14f, 17.31f, 17.49f, 17.66f, 18.05f, 18.43f, 18.82f, 19.20f, 19.59f, 19.98f, 20.36f, 20.75f, 21.14f, 21.52f, 21.91f, 22.29f, 22.68f, 23.59f, 24.49f, 25.40f, 26.30f, 27.21f, 28.11f, 29.02f, 29.92f, 30.83f, 31.73f, 32.64f, 33.54f, 34.97f, 36.40f, 37.83f, 39.26f, 40.69f, 42.12f, 43.55f, 44.98f, 46.41f, 47.84f, 49.27f, 50.70f, 52.13f, 54.21f, 56.29f, 58.37f, 60.45f, 62.53f, 64.62f, 66.70f, 68.78f, 70.86f, 72.94f, 75.02f, 77.10f, 80.02f, 82.95f, 85.87f, 88.79f, 91.72f, 94.64f, 97.56f, 100.48f, 103.41f, 106.33f, 109.25f, 112.18f, 115.10f };

                    // Read from the array just built, so this step must come after powerData is
                    // assigned; taking Length first would hit a null array.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// Looks up the power for a level in this class's table. For example, level 1 gives 13.46,
        /// level 127 gives 115.10, and level 128 gives 0 because it lies past the last entry.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x64BallastPowerCalculator calculator = Instance;
            // The uint level and the int length are both widened to long for this comparison, so
            // even uint.MaxValue compares correctly and lands in the zero branch instead of
            // wrapping.
            if (lightLevel >= calculator.powerDataLength)
            {
                // A level beyond the table counts as drawing no power, so callers get 0 rather
                // than an exception.
                return 0;
            }

            // The check above guarantees lightLevel is below the entry count, so this index stays
            // within the array.
            return calculator.powerData[lightLevel];
        }
    }

    #endregion

    #region DeviceKey0x65BallastPowerCalculator

    /// <summary>
    /// Same lazy single-instance lookup as the class above, with its own table; a change to the
    /// lookup or bounds logic has to be repeated in every class here.
    /// </summary>
    class DeviceKey0x65BallastPowerCalculator
    {
        /// <summary>
        /// Null until Instance first runs, then shared by every GetValue call on this class.
        /// </summary>
        static DeviceKey0x65BallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x65BallastPowerCalculator() { }

        static DeviceKey0x65BallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x65BallastPowerCalculator created = new DeviceKey0x65BallastPowerCalculator();
                    // Level 0 gives 1.46 and level 1 gives 22.10, after which values rise in steps
                    // of roughly 0.3 to 1.2. This table also has 128 entries, so level 127 gives
                    // 95.20.
                    created.powerData = new float[] { 1.46f, 22.10f, 22.40f, 22.70f, 23.00f, 23.30f, 23.60f, 23.90f, 24.20f, 24.50f, 24.80f, 25.10f, 25.40f, 25.70f, 26.00f, 26.30f, 26.60f, 26.90f, 27.20f, 27.50f, 27.70f, 28.00f, 28.30f, 28.60f, 28.90f, 29.20f, 29.70f, 30.10f, 30.50f, 30.90f, 31.40f, 31.80f, 32.20f, 32.60f, 33.00f, 33.50f, 33.90f, 34.30f, 34.70f, 35.20f, 35.60f, 36.00f, 36.50f, 37.00f, 37.50f, 38.00f, 38.50f, 39.00f, 39.50f, 40.00f, 40.50f, 41.00f, 41.50f, 41.90f, 42.30f, 42.80f, 43.20f, 43.60f, 44.10f, 44.50f, 45.00f, 45.40f, 45.80f, 46.20f, 46.60f, 47.00f, 47.50f, 47.90f, 48.30f, 48.70f, 49.10f, 49.50f, 50.20f, 50.80f, 51.50f, 52.20f, 52.80f, 53.50f, 54.20f, 54.70f, 55.30f, 55.90f, 56.40f, 57.00f, 57.50f, 58.30f, 59.10f, 59.80f, 60.60f, 61.40f, 62.10f, 63.00f, 63.80f, 64.70f, 65.50f, 66.30f, 67.10f, 68.00f, 68.80f, 69.60f, 70.50f, 71.50f, 72.50f, 73.50f, 74.00f, 74.60f, 75.10f, 75.70f, 76.20f, 77.10f, 77.90f, 78.80f, 79.70f, 80.50f, 81.40f, 82.30f, 83.20f, 84.20f, 85.10f, 86.10f, 87.00f, 88.00f, 89.20f, 90.40f, 91.60f, 92.80f, 94.00f, 95.20f };


                    // Set only after the array exists, because it is taken from that array's
                    // length.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// Returns the entry at lightLevel, or 0 when the level reaches the entry count. For
        /// example, level 1 gives 22.10 and level 128 gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x65BallastPowerCalculator calculator = Instance;
            // Widening to long makes every uint level compare correctly against the int length.
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }

    #endregion

    #region DeviceKey0x66BallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, looked up the same way as the
    /// classes above.
    /// </summary>
    class DeviceKey0x66BallastPowerCalculator
    {
        static DeviceKey0x66BallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x66BallastPowerCalculator() { }

        static DeviceKey0x66BallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x66BallastPowerCalculator created = new DeviceKey0x66BallastPowerCalculator();
                    // Level 0 gives 1.46 and level 1 gives 12.1. Values then rise by about 0.1 to
                    // 0.5 per level, up to 41.8 in the last entry.
                    created.powerData = new float[] { 1.46f, 12.1f, 12.2f, 12.3f, 12.4f, 12.5f, 12.6f, 12.8f, 12.9f, 13.0f, 13.1f, 13.2f, 13.3f, 13.5f, 13.6f, 13.7f, 13.8f, 13.9f, 14.0f, 14.2f, 14.3f, 14.4f, 14.5f, 14.6f, 14.7f, 14.9f, 15.0f, 15.2f, 15.4f, 15.5f, 15.7f, 15.9f, 16.0f, 16.2f, 16.4f, 16.5f, 16.7f, 16.9f, 17.0f, 17.2f, 17.4f, 17.5f, 17.7f, 17.9f, 18.1f, 18.3f, 18.5f, 18.7f, 18.9f, 19.1f, 19.3f, 19.5f, 19.7f, 19.8f, 20.0f, 20.2f, 20.3f, 20.5f, 20.6f, 20.8f, 21.0f, 21.1f, 21.3f, 21.5f, 21.6f, 21.8f, 22.0f, 22.1f, 22.3f, 22.5f, 22.6f, 22.8f, 23.0f, 23.3f, 23.5f, 23.7f, 24.0f, 24.2f, 24.4f, 24.7f, 24.9f, 25.2f, 25.4f, 25.6f, 25.9f, 26.2f, 26.4f, 26.7f, 27.0f, 27.3f, 27.5f, 27.9f, 28.2f, 28.5f, 28.8f, 29.1f, 29.4f, 29.6f, 29.9f, 30.2f, 30.5f, 30.9f, 31.3f, 31.7f, 32.0f, 32.3f, 32.6f, 32.9f, 33.2f, 33.6f, 34.1f, 34.5f, 34.9f, 35.4f, 35.8f, 36.2f, 36.7f, 37.1f, 37.6f, 38.1f, 38.5f, 39.0f, 39.4f, 39.9f, 40.4f, 40.9f, 41.3f, 41.8f };


                    // Must follow the array assignment, since it copies that array's length.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 12.1 and level 0 gives 1.46. Any level at or beyond the
        /// cached length gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x66BallastPowerCalculator calculator = Instance;
            // Compares in long, so large uint levels fall out here instead of reaching the array
            // index.
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }

    #endregion

    #region DeviceKey0x67BallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, with the same lookup and
    /// out-of-range rule as the classes above.
    /// </summary>
    class DeviceKey0x67BallastPowerCalculator
    {
        static DeviceKey0x67BallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x67BallastPowerCalculator() { }

        static DeviceKey0x67BallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x67BallastPowerCalculator created = new DeviceKey0x67BallastPowerCalculator();
                    // Level 0 gives 1.46 and level 1 gives 13.01. The step per level widens toward
                    // the top, and the last entry is 39.61.
                    created.powerData = new float[] { 1.46f, 13.01f, 13.11f, 13.21f, 13.31f, 13.41f, 13.50f, 13.60f, 13.70f, 13.80f, 13.90f, 14.00f, 14.10f, 14.20f, 14.29f, 14.39f, 14.49f, 14.59f, 14.69f, 14.79f, 14.89f, 14.99f, 15.08f, 15.18f, 15.28f, 15.38f, 15.53f, 15.67f, 15.82f, 15.96f, 16.11f, 16.25f, 16.40f, 16.54f, 16.69f, 16.83f, 16.98f, 17.12f, 17.27f, 17.41f, 17.56f, 17.70f, 17.83f, 17.96f, 18.09f, 18.22f, 18.35f, 18.47f, 18.60f, 18.73f, 18.86f, 18.99f, 19.09f, 19.18f, 19.28f, 19.38f, 19.48f, 19.57f, 19.67f, 19.77f, 19.87f, 19.96f, 20.06f, 20.14f, 20.23f, 20.31f, 20.39f, 20.48f, 20.56f, 20.64f, 20.73f, 20.81f, 20.98f, 21.16f, 21.33f, 21.51f, 21.68f, 21.86f, 22.03f, 22.21f, 22.38f, 22.56f, 22.74f, 22.91f, 23.09f, 23.33f, 23.56f, 23.80f, 24.04f, 24.27f, 24.51f, 24.83f, 25.16f, 25.48f, 25.80f, 26.05f, 26.30f, 26.54f, 26.79f, 27.04f, 27.53f, 28.03f, 28.52f, 29.01f, 29.31f, 29.61f, 29.91f, 30.21f, 30.51f, 30.97f, 31.44f, 31.90f, 32.36f, 32.82f, 33.28f, 33.74f, 34.24f, 34.73f, 35.23f, 35.72f, 36.22f, 36.71f, 37.19f, 37.68f, 38.16f, 38.64f, 39.13f, 39.61f };


                    // Depends on powerData already being set on the new instance.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 13.01, and a level past the last entry gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x67BallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x68BallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, reached only through its
    /// GetValue.
    /// </summary>
    class DeviceKey0x68BallastPowerCalculator
    {
        static DeviceKey0x68BallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x68BallastPowerCalculator() { }

        static DeviceKey0x68BallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x68BallastPowerCalculator created = new DeviceKey0x68BallastPowerCalculator();
                    // Level 0 gives 1.46 and level 1 gives 14.6. Values rise steadily to 71.18 in
                    // the last entry.
                    created.powerData = new float[] { 1.46f, 14.6f, 14.81f, 15.03f, 15.24f, 15.46f, 15.67f, 15.89f, 16.1f, 16.32f, 16.53f, 16.74f, 16.96f, 17.17f, 17.39f, 17.6f, 17.82f, 18.03f, 18.24f, 18.46f, 18.67f, 18.89f, 19.1f, 19.32f, 19.53f, 19.75f, 20.03f, 20.32f, 20.61f, 20.89f, 21.18f, 21.47f, 21.75f, 22.04f, 22.33f, 22.61f, 22.9f, 23.19f, 23.48f, 23.76f, 24.05f, 24.34f, 24.72f, 25.1f, 25.48f, 25.85f, 26.23f, 26.61f, 26.99f, 27.37f, 27.75f, 28.13f, 28.43f, 28.73f, 29.02f, 29.32f, 29.61f, 29.91f, 30.21f, 30.5f, 30.8f, 31.09f, 31.39f, 31.75f, 32.12f, 32.48f, 32.84f, 33.2f, 33.57f, 33.93f, 34.29f, 34.66f, 35.16f, 35.66f, 36.16f, 36.66f, 37.16f, 37.66f, 38.16f, 38.59f, 39.01f, 39.44f, 39.87f, 40.3f, 40.72f, 41.31f, 41.89f, 42.47f, 43.05f, 43.64f, 44.22f, 44.91f, 45.6f, 46.28f, 46.97f, 47.55f, 48.13f, 48.71f, 49.29f, 49.87f, 50.61f, 51.35f, 52.08f, 52.82f, 53.35f, 53.87f, 54.4f, 54.93f, 55.45f, 56.22f, 56.98f, 57.75f, 58.51f, 59.28f, 60.04f, 60.81f, 61.66f, 62.52f, 63.37f, 64.23f, 65.08f, 65.94f, 66.81f, 67.68f, 68.56f, 69.43f, 70.3f, 71.18f };

                    // Copies the new array's length, so it runs after the table is assigned.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 14.6, while any level at or above the entry count gives 0
        /// instead of throwing.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x68BallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x69BallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, same shape as the classes
    /// above.
    /// </summary>
    class DeviceKey0x69BallastPowerCalculator
    {
        static DeviceKey0x69BallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x69BallastPowerCalculator() { }

        static DeviceKey0x69BallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x69BallastPowerCalculator created = new DeviceKey0x69BallastPowerCalculator();
                    // Level 0 gives 1.46 and level 1 gives 26.94. Near the upper middle the values
                    // flatten, from 55.98 through 56.41, before rising again to 74.88 in the last
                    // entry.
                    created.powerData = new float[] { 1.46f, 26.94f, 27.11f, 27.27f, 27.44f, 27.61f, 27.77f, 27.94f, 28.11f, 28.27f, 28.44f, 28.61f, 28.77f, 28.94f, 29.11f, 29.27f, 29.44f, 29.61f, 29.77f, 29.94f, 30.11f, 30.27f, 30.44f, 30.61f, 30.77f, 30.94f, 31.15f, 31.35f, 31.56f, 31.77f, 31.97f, 32.18f, 32.39f, 32.6f, 32.8f, 33.01f, 33.22f, 33.42f, 33.63f, 33.84f, 34.04f, 34.25f, 34.58f, 34.90f, 35.23f, 35.55f, 35.88f, 36.21f, 36.53f, 36.86f, 37.18f, 37.51f, 37.80f, 38.09f, 38.38f, 38.67f, 38.96f, 39.26f, 39.55f, 39.84f, 40.13f, 40.42f, 40.71f, 41.03f, 41.35f, 41.67f, 41.99f, 42.30f, 42.62f, 42.94f, 43.26f, 43.58f, 44.07f, 44.57f, 45.06f, 45.55f, 46.04f, 46.54f, 47.03f, 47.55f, 48.07f, 48.59f, 49.11f, 49.63f, 50.15f, 50.79f, 51.44f, 52.08f, 52.72f, 53.37f, 54.01f, 54.50f, 55.00f, 55.49f, 55.98f, 56.07f, 56.15f, 56.24f, 56.32f, 56.41f, 57.04f, 57.67f, 58.30f, 58.93f, 59.51f, 60.09f, 60.68f, 61.26f, 61.84f, 62.57f, 63.29f, 64.02f, 64.75f, 65.48f, 66.20f, 66.93f, 67.61f, 68.29f, 68.97f, 69.65f, 70.33f, 71.01f, 71.66f, 72.30f, 72.95f, 73.59f, 74.24f, 74.88f };

                    // Set from the finished array so that GetValue's bounds check matches it.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 26.94, and a level past the table gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x69BallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x6ABallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, looked up the same way as the
    /// others.
    /// </summary>
    class DeviceKey0x6ABallastPowerCalculator
    {
        static DeviceKey0x6ABallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x6ABallastPowerCalculator() { }

        static DeviceKey0x6ABallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x6ABallastPowerCalculator created = new DeviceKey0x6ABallastPowerCalculator();
                    // Level 0 gives 1.46 and level 1 gives 13.10. Values climb to 51.07 in the
                    // last entry.
                    created.powerData = new float[] { 1.46f, 13.10f, 13.26f, 13.42f, 13.58f, 13.74f, 13.90f, 14.06f, 14.22f, 14.38f, 14.54f, 14.70f, 14.86f, 15.03f, 15.19f, 15.35f, 15.51f, 15.67f, 15.83f, 15.99f, 16.15f, 16.31f, 16.47f, 16.63f, 16.79f, 16.95f, 17.19f, 17.43f, 17.67f, 17.91f, 18.15f, 18.39f, 18.63f, 18.87f, 19.11f, 19.35f, 19.59f, 19.83f, 20.07f, 20.31f, 20.55f, 20.79f, 21.06f, 21.32f, 21.59f, 21.86f, 22.13f, 22.39f, 22.66f, 22.93f, 23.19f, 23.46f, 23.68f, 23.90f, 24.11f, 24.33f, 24.55f, 24.77f, 24.99f, 25.21f, 25.42f, 25.64f, 25.86f, 26.05f, 26.23f, 26.42f, 26.61f, 26.79f, 26.98f, 27.17f, 27.35f, 27.54f, 27.79f, 28.04f, 28.29f, 28.54f, 28.79f, 29.04f, 29.29f, 29.50f, 29.71f, 29.93f, 30.14f, 30.35f, 30.56f, 30.89f, 31.21f, 31.54f, 31.86f, 32.19f, 32.51f, 32.88f, 33.24f, 33.61f, 33.97f, 34.33f, 34.70f, 35.06f, 35.43f, 35.79f, 36.21f, 36.64f, 37.06f, 37.48f, 37.94f, 38.41f, 38.87f, 39.34f, 39.80f, 40.37f, 40.95f, 41.52f, 42.09f, 42.66f, 43.24f, 43.81f, 44.38f, 44.94f, 45.51f, 46.07f, 46.64f, 47.20f, 47.85f, 48.49f, 49.14f, 49.78f, 50.43f, 51.07f };

                    // Must come after powerData is assigned, because it reads that array's length.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 13.10, and any level at or beyond the cached length gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x6ABallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x6BBallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, with the same lookup and
    /// zero-for-out-of-range rule.
    /// </summary>
    class DeviceKey0x6BBallastPowerCalculator
    {
        static DeviceKey0x6BBallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x6BBallastPowerCalculator() { }

        static DeviceKey0x6BBallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x6BBallastPowerCalculator created = new DeviceKey0x6BBallastPowerCalculator();
                    // Level 0 gives 1.460 and level 1 gives 12.26. Values climb to 45.01 in the
                    // last entry.
                    created.powerData = new float[] { 1.460f, 12.26f, 12.40f, 12.54f, 12.69f, 12.83f, 12.97f, 13.11f, 13.25f, 13.40f, 13.54f, 13.68f, 13.82f, 13.97f, 14.11f, 14.25f, 14.39f, 14.53f, 14.68f, 14.82f, 14.96f, 15.10f, 15.24f, 15.39f, 15.53f, 15.67f, 15.82f, 15.96f, 16.11f, 16.26f, 16.40f, 16.55f, 16.70f, 16.85f, 16.99f, 17.14f, 17.29f, 17.43f, 17.58f, 17.73f, 17.87f, 18.02f, 18.19f, 18.37f, 18.54f, 18.72f, 18.89f, 19.06f, 19.24f, 19.41f, 19.59f, 19.76f, 19.90f, 20.03f, 20.17f, 20.30f, 20.44f, 20.57f, 20.71f, 20.84f, 20.98f, 21.11f, 21.25f, 21.40f, 21.54f, 21.69f, 21.83f, 21.98f, 22.12f, 22.27f, 22.41f, 22.56f, 22.83f, 23.09f, 23.36f, 23.62f, 23.89f, 24.15f, 24.42f, 24.68f, 24.94f, 25.20f, 25.46f, 25.72f, 25.98f, 26.38f, 26.78f, 27.18f, 27.57f, 27.97f, 28.37f, 28.80f, 29.22f, 29.65f, 30.07f, 30.36f, 30.65f, 30.94f, 31.23f, 31.52f, 32.03f, 32.53f, 33.04f, 33.54f, 33.93f, 34.32f, 34.70f, 35.09f, 35.48f, 35.96f, 36.44f, 36.92f, 37.39f, 37.87f, 38.35f, 38.83f, 39.31f, 39.80f, 40.28f, 40.76f, 41.25f, 41.73f, 42.28f, 42.82f, 43.37f, 43.92f, 44.46f, 45.01f };

                    // Copies the new array's length for GetValue's bounds check.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 12.26, while a level past the table gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x6BBallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x6CBallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, same pattern as the classes
    /// above.
    /// </summary>
    class DeviceKey0x6CBallastPowerCalculator
    {
        static DeviceKey0x6CBallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x6CBallastPowerCalculator() { }

        static DeviceKey0x6CBallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x6CBallastPowerCalculator created = new DeviceKey0x6CBallastPowerCalculator();
                    // Level 0 gives 1.460 and level 1 gives 24.33. This table reaches the highest
                    // top value after the first one, 111.97 in its last entry.
                    created.powerData = new float[] { 1.460f, 24.33f, 24.68f, 25.04f, 25.40f, 25.75f, 26.11f, 26.47f, 26.83f, 27.18f, 27.54f, 27.90f, 28.26f, 28.61f, 28.97f, 29.33f, 29.69f, 30.04f, 30.40f, 30.76f, 31.12f, 31.47f, 31.83f, 32.19f, 32.55f, 32.90f, 33.38f, 33.86f, 34.34f, 34.81f, 35.29f, 35.77f, 36.25f, 36.72f, 37.20f, 37.68f, 38.16f, 38.63f, 39.11f, 39.59f, 40.07f, 40.55f, 41.14f, 41.74f, 42.34f, 42.94f, 43.53f, 44.13f, 44.73f, 45.33f, 45.92f, 46.52f, 46.97f, 47.42f, 47.87f, 48.33f, 48.78f, 49.23f, 49.68f, 50.13f, 50.58f, 51.04f, 51.49f, 52.10f, 52.71f, 53.32f, 53.93f, 54.54f, 55.15f, 55.76f, 56.37f, 56.98f, 57.46f, 57.95f, 58.44f, 58.93f, 59.41f, 59.90f, 60.39f, 61.02f, 61.65f, 62.28f, 62.91f, 63.54f, 64.17f, 65.12f, 66.07f, 67.02f, 67.97f, 68.92f, 69.87f, 70.81f, 71.75f, 72.68f, 73.62f, 74.50f, 75.38f, 76.27f, 77.15f, 78.03f, 79.44f, 80.85f, 82.25f, 83.66f, 84.62f, 85.59f, 86.55f, 87.51f, 88.48f, 89.68f, 90.88f, 92.08f, 93.28f, 94.48f, 95.68f, 96.88f, 98.12f, 99.36f, 100.60f, 101.84f, 103.08f, 104.32f, 105.59f, 106.87f, 108.14f, 109.42f, 110.69f, 111.97f };

                    // Taken from the array just assigned, so the order of these two steps matters.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 24.33, and a level at or beyond the entry count gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x6CBallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x6DBallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, reached only through GetValue.
    /// </summary>
    class DeviceKey0x6DBallastPowerCalculator
    {
        static DeviceKey0x6DBallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x6DBallastPowerCalculator() { }

        static DeviceKey0x6DBallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x6DBallastPowerCalculator created = new DeviceKey0x6DBallastPowerCalculator();
                    // Level 0 gives 1.46, then the same 8.28 repeats across the lowest levels from
                    // level 1 before values rise, ending at 24.40. Many different low levels
                    // therefore give an identical result.
                    created.powerData = new float[] { 1.46f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.28f, 8.29f, 8.29f, 8.30f, 8.30f, 8.31f, 8.31f, 8.32f, 8.32f, 8.33f, 8.33f, 8.34f, 8.34f, 8.34f, 8.34f, 8.35f, 8.35f, 8.35f, 8.35f, 8.36f, 8.36f, 8.36f, 8.36f, 8.37f, 8.37f, 8.37f, 8.39f, 8.40f, 8.42f, 8.43f, 8.45f, 8.46f, 8.48f, 8.49f, 8.51f, 8.52f, 8.54f, 8.55f, 8.58f, 8.61f, 8.63f, 8.66f, 8.69f, 8.72f, 8.74f, 8.77f, 8.80f, 8.83f, 8.85f, 8.88f, 8.91f, 8.98f, 9.06f, 9.13f, 9.20f, 9.28f, 9.35f, 9.42f, 9.49f, 9.57f, 9.64f, 9.71f, 9.79f, 9.86f, 9.99f, 10.12f, 10.25f, 10.37f, 10.50f, 10.63f, 10.76f, 10.89f, 11.02f, 11.14f, 11.27f, 11.40f, 11.58f, 11.77f, 11.95f, 12.14f, 12.32f, 12.51f, 12.69f, 12.88f, 13.06f, 13.25f, 13.43f, 13.62f, 13.80f, 14.13f, 14.45f, 14.78f, 15.10f, 15.43f, 15.75f, 16.08f, 16.40f, 16.73f, 17.05f, 17.38f, 17.70f, 18.22f, 18.73f, 19.25f, 19.76f, 20.28f, 20.79f, 21.31f, 21.82f, 22.34f, 22.85f, 23.37f, 23.88f, 24.40f };

                    // Depends on powerData already being set, since it reads its length.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 8.28, and any level past the table gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x6DBallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x6EBallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for another ballast model, with the same lookup rules as
    /// the rest.
    /// </summary>
    class DeviceKey0x6EBallastPowerCalculator
    {
        static DeviceKey0x6EBallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x6EBallastPowerCalculator() { }

        static DeviceKey0x6EBallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x6EBallastPowerCalculator created = new DeviceKey0x6EBallastPowerCalculator();
                    // Level 0 gives 1.460 and level 1 gives 8.20. Values barely move over the low
                    // levels, then speed up toward 27.10 in the last entry.
                    created.powerData = new float[] { 1.460f, 8.20f, 8.21f, 8.21f, 8.22f, 8.22f, 8.23f, 8.24f, 8.24f, 8.25f, 8.26f, 8.26f, 8.27f, 8.27f, 8.28f, 8.28f, 8.29f, 8.29f, 8.29f, 8.29f, 8.30f, 8.30f, 8.30f, 8.30f, 8.31f, 8.31f, 8.31f, 8.32f, 8.32f, 8.33f, 8.34f, 8.34f, 8.35f, 8.36f, 8.37f, 8.37f, 8.38f, 8.39f, 8.39f, 8.40f, 8.42f, 8.43f, 8.45f, 8.47f, 8.48f, 8.50f, 8.52f, 8.53f, 8.55f, 8.57f, 8.58f, 8.60f, 8.64f, 8.68f, 8.72f, 8.75f, 8.79f, 8.83f, 8.87f, 8.91f, 8.95f, 8.98f, 9.02f, 9.06f, 9.10f, 9.18f, 9.27f, 9.35f, 9.44f, 9.52f, 9.61f, 9.69f, 9.78f, 9.86f, 9.95f, 10.03f, 10.12f, 10.20f, 10.35f, 10.50f, 10.65f, 10.80f, 10.95f, 11.10f, 11.25f, 11.40f, 11.55f, 11.70f, 11.85f, 12.00f, 12.21f, 12.42f, 12.62f, 12.83f, 13.04f, 13.25f, 13.45f, 13.66f, 13.87f, 14.08f, 14.28f, 14.49f, 14.70f, 15.10f, 15.50f, 15.90f, 16.30f, 16.70f, 17.10f, 17.50f, 17.90f, 18.30f, 18.70f, 19.10f, 19.50f, 20.08f, 20.67f, 21.25f, 21.84f, 22.42f, 23.01f, 23.59f, 24.18f, 24.76f, 25.35f, 25.93f, 26.52f, 27.10f };

                    // Set from the finished array so that it always matches the table's size.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 8.20, while a level at or beyond the cached length gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x6EBallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion

    #region DeviceKey0x6FBallastPowerCalculator

    /// <summary>
    /// Lazily built single-instance table for the last ballast model here, same pattern as the
    /// classes above.
    /// </summary>
    class DeviceKey0x6FBallastPowerCalculator
    {
        static DeviceKey0x6FBallastPowerCalculator instance;

        //Ballast Power values at respective light levels          
        float[] powerData;

        int powerDataLength;

        DeviceKey0x6FBallastPowerCalculator() { }

        static DeviceKey0x6FBallastPowerCalculator Instance
        {
            get
            {
                //Lazy Initialisation
                if (instance == null)
                {
                    DeviceKey0x6FBallastPowerCalculator created = new DeviceKey0x6FBallastPowerCalculator();
                    // Level 0 gives 1.460, then 10.84 repeats across the lowest levels from level
                    // 1. Values then rise slowly, flatten again in the upper middle, and end at
                    // 38.46.
                    created.powerData = new float[] { 1.460f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.84f, 10.85f, 10.85f, 10.86f, 10.86f, 10.87f, 10.88f, 10.88f, 10.89f, 10.89f, 10.90f, 10.90f, 10.91f, 10.92f, 10.93f, 10.93f, 10.94f, 10.95f, 10.96f, 10.96f, 10.97f, 10.98f, 10.99f, 10.99f, 11.00f, 11.01f, 11.03f, 11.05f, 11.08f, 11.10f, 11.12f, 11.14f, 11.16f, 11.18f, 11.21f, 11.23f, 11.25f, 11.27f, 11.32f, 11.38f, 11.43f, 11.49f, 11.54f, 11.59f, 11.65f, 11.70f, 11.75f, 11.81f, 11.86f, 11.92f, 11.97f, 12.14f, 12.32f, 12.49f, 12.66f, 12.84f, 13.01f, 13.18f, 13.35f, 13.53f, 13.70f, 13.87f, 14.05f, 14.22f, 14.60f, 14.98f, 15.36f, 15.73f, 16.11f, 16.49f, 16.87f, 17.25f, 17.63f, 18.00f, 18.38f, 18.76f, 18.90f, 19.04f, 19.18f, 19.32f, 19.46f, 19.60f, 19.74f, 19.88f, 20.02f, 20.16f, 20.30f, 20.44f, 20.58f, 21.09f, 21.60f, 22.11f, 22.62f, 23.13f, 23.65f, 24.16f, 24.67f, 25.18f, 25.69f, 26.20f, 26.71f, 27.61f, 28.52f, 29.42f, 30.33f, 31.23f, 32.13f, 33.04f, 33.94f, 34.84f, 35.75f, 36.65f, 37.56f, 38.46f };

                    // Must run after the array assignment, because it copies that array's length.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }

                return instance;
            }
        }


        /// <summary>
        /// For example, level 1 gives 10.84, and any level past the last entry gives 0 rather than
        /// an index exception.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0x6FBallastPowerCalculator calculator = Instance;
            if (lightLevel >= calculator.powerDataLength)
            {
                return 0;
            }

            return calculator.powerData[lightLevel];
        }
    }
    #endregion
}
