/*
 * Gives each of several device types a fixed 128-entry table of floats, indexed by light level,
 * and manages the runtime project's SQL Server database and the clients that receive activity
 * updates. Each calculator class builds its table once, on first use, behind a private static
 * Instance property, and answers static lookups that return 0 for any level past the table end.
 * The file-server helper backs up the live database to BackUpFilePath, then ArchiveDatabaseFile
 * moves that file into a timestamped archive, then LoadDatabase restores from FilePath by way of
 * the same BackUpFilePath. Because LoadDatabase overwrites and then deletes BackUpFilePath, the
 * archive step has to run before it. ActivityClientProxy wraps one monitoring observer, sends it
 * single activity values as one-item lists, and marks it valid or invalid by the identifier it
 * read when it was built.
 */
namespace RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
    /// <summary>
    /// Lazily built lookup table of 128 floats, one per light level 0 to 127, reached only through
    /// static methods. Its data is identical, value for value, to
    /// DeviceKey0xF2BallastPowerCalculator's.
    /// </summary>
    internal class DeviceKey0xF1BallastPowerCalculator
    {
        /// <summary>
        /// Holds the only instance once Instance has run; it stays null until the first GetValue or
        /// GetConstantPowerValue call.
        /// </summary>
        private static DeviceKey0xF1BallastPowerCalculator instance;

        /// <summary>
        /// Entry i is the value for light level i. Entry 0 (0.14) does not follow the rising curve
        /// of entries 1 to 127 (0.0724 up to 1.2).
        /// </summary>
        private float[] arcLevelData;
        /// <summary>
        /// Table length cached when the table is built, so the bound check in GetValue reads a
        /// field instead of the array; it is 128 here.
        /// </summary>
        private int arcLevelDataLength;

        /// <summary>
        /// Private so that the table can only come from the Instance getter, which fills in the
        /// fields the constructor leaves empty.
        /// </summary>
        private DeviceKey0xF1BallastPowerCalculator() { }

        /// <summary>
        /// Creates the instance and fills its table on the first read, then returns that same
        /// object on every later read.
        /// </summary>
        private static DeviceKey0xF1BallastPowerCalculator Instance
        {
            get
            {
                // Only the first access builds the table. Later calls skip straight to the return,
                // so the table is never rebuilt or replaced.
                if (instance == null)
                {
                    DeviceKey0xF1BallastPowerCalculator created = new DeviceKey0xF1BallastPowerCalculator();
                    // The 128 values are set in code rather than loaded from anywhere. Index
                    // positions matter: inserting or removing an entry shifts the value every
                    // later light level gets.
                    created.arcLevelData = new float[]
                    {
                        0.14f,
                        0.0724f,
                        0.085f,
                        0.097f,
                        0.109f,
                        0.12f,
                        0.131f,
                        0.141f,
                        0.152f,
                        0.162f,
                        0.172f,
                        0.181f,
                        0.191f,
                        0.2f,
                        0.209f,
                        0.218f,
                        0.227f,
                        0.235f,
                        0.244f,
                        0.252f,
                        0.261f,
                        0.269f,
                        0.277f,
                        0.285f,
                        0.293f,
                        0.301f,
                        0.309f,
                        0.317f,
                        0.325f,
                        0.333f,
                        0.341f,
                        0.349f,
                        0.357f,
                        0.364f,
                        0.372f,
                        0.38f,
                        0.388f,
                        0.396f,
                        0.404f,
                        0.411f,
                        0.419f,
                        0.427f,
                        0.435f,
                        0.443f,
                        0.451f,
                        0.459f,
                        0.467f,
                        0.475f,
                        0.483f,
                        0.491f,
                        0.499f,
                        0.507f,
                        0.515f,
                        0.524f,
                        0.532f,
                        0.54f,
                        0.549f,
                        0.557f,
                        0.566f,
                        0.574f,
                        0.583f,
                        0.591f,
                        0.6f,
                        0.609f,
                        0.617f,
                        0.626f,
                        0.635f,
                        0.644f,
                        0.653f,
                        0.662f,
                        0.671f,
                        0.68f,
                        0.689f,
                        0.698f,
                        0.708f,
                        0.717f,
                        0.726f,
                        0.736f,
                        0.745f,
                        0.755f,
                        0.764f,
                        0.774f,
                        0.783f,
                        0.793f,
                        0.802f,
                        0.812f,
                        0.822f,
                        0.832f,
                        0.841f,
                        0.851f,
                        0.861f,
                        0.871f,
                        0.881f,
                        0.891f,
                        0.9f,
                        0.91f,
                        0.92f,
                        0.93f,
                        0.94f,
                        0.95f,
                        0.96f,
                        0.969f,
                        0.979f,
                        0.989f,
                        0.999f,
                        1.008f,
                        1.018f,
                        1.028f,
                        1.037f,
                        1.047f,
                        1.056f,
                        1.065f,
                        1.075f,
                        1.084f,
                        1.093f,
                        1.102f,
                        1.111f,
                        1.12f,
                        1.128f,
                        1.137f,
                        1.145f,
                        1.153f,
                        1.162f,
                        1.17f,
                        1.177f,
                        1.185f,
                        1.193f,
                        1.2f
                    };
                    // Must run after the array is assigned, because GetValue compares against this
                    // length. If it were left at 0, every lookup would return 0.
                    created.arcLevelDataLength = created.arcLevelData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the table entry at lightLevel, or 0 when the level is past the end. For example,
        /// level 1 gives 0.0724, level 127 gives 1.2, and level 128 gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0xF1BallastPowerCalculator cal = Instance;
            // lightLevel is unsigned and the length is an int, so the comparison is done on
            // widened values. Any level of 128 or more, however large, returns 0 instead of
            // throwing.
            if (lightLevel >= cal.arcLevelDataLength)
                return 0;
            return cal.arcLevelData[lightLevel];
        }

        /// <summary>
        /// Returns entry 0, the same value GetValue(0) gives (0.14), rather than any
        /// level-dependent entry.
        /// </summary>
        internal static float GetConstantPowerValue()
        {
            return Instance.arcLevelData[0];
        }
    }

    /// <summary>
    /// Same lazily built, 128-entry lookup as the 0xF1 calculator, with exactly the same values. A
    /// change to one table does not reach the other.
    /// </summary>
    internal class DeviceKey0xF2BallastPowerCalculator
    {
        /// <summary>
        /// Null until the first static call builds the instance and its table.
        /// </summary>
        private static DeviceKey0xF2BallastPowerCalculator instance;

        /// <summary>
        /// Entry i answers light level i. Entry 0 (0.14) stands apart from the rising run 0.0724 to
        /// 1.2 in entries 1 to 127.
        /// </summary>
        private float[] arcLevelData;
        private int arcLevelDataLength;

        /// <summary>
        /// Private, because the fields are filled only inside the Instance getter.
        /// </summary>
        private DeviceKey0xF2BallastPowerCalculator() { }

        /// <summary>
        /// Builds the instance and its table the first time it is read, then hands back that same
        /// object.
        /// </summary>
        private static DeviceKey0xF2BallastPowerCalculator Instance
        {
            get
            {
                if (instance == null)
                {
                    DeviceKey0xF2BallastPowerCalculator created = new DeviceKey0xF2BallastPowerCalculator();
                    created.arcLevelData = new float[]
                    {
                        0.14f,
                        0.0724f,
                        0.085f,
                        0.097f,
                        0.109f,
                        0.12f,
                        0.131f,
                        0.141f,
                        0.152f,
                        0.162f,
                        0.172f,
                        0.181f,
                        0.191f,
                        0.2f,
                        0.209f,
                        0.218f,
                        0.227f,
                        0.235f,
                        0.244f,
                        0.252f,
                        0.261f,
                        0.269f,
                        0.277f,
                        0.285f,
                        0.293f,
                        0.301f,
                        0.309f,
                        0.317f,
                        0.325f,
                        0.333f,
                        0.341f,
                        0.349f,
                        0.357f,
                        0.364f,
                        0.372f,
                        0.38f,
                        0.388f,
                        0.396f,
                        0.404f,
                        0.411f,
                        0.419f,
                        0.427f,
                        0.435f,
                        0.443f,
                        0.451f,
                        0.459f,
                        0.467f,
                        0.475f,
                        0.483f,
                        0.491f,
                        0.499f,
                        0.507f,
                        0.515f,
                        0.524f,
                        0.532f,
                        0.54f,
                        0.549f,
                        0.557f,
                        0.566f,
                        0.574f,
                        0.583f,
                        0.591f,
                        0.6f,
                        0.609f,
                        0.617f,
                        0.626f,
                        0.635f,
                        0.644f,
                        0.653f,
                        0.662f,
                        0.671f,
                        0.68f,
                        0.689f,
                        0.698f,
                        0.708f,
                        0.717f,
                        0.726f,
                        0.736f,
                        0.745f,
                        0.755f,
                        0.764f,
                        0.774f,
                        0.783f,
                        0.793f,
                        0.802f,
                        0.812f,
                        0.822f,
                        0.832f,
                        0.841f,
                        0.851f,
                        0.861f,
                        0.871f,
                        0.881f,
                        0.891f,
                        0.9f,
                        0.91f,
                        0.92f,
                        0.93f,
                        0.94f,
                        0.95f,
                        0.96f,
                        0.969f,
                        0.979f,
                        0.989f,
                        0.999f,
                        1.008f,
                        1.018f,
                        1.028f,
                        1.037f,
                        1.047f,
                        1.056f,
                        1.065f,
                        1.075f,
                        1.084f,
                        1.093f,
                        1.102f,
                        1.111f,
                        1.12f,
                        1.128f,
                        1.137f,
                        1.145f,
                        1.153f,
                        1.162f,
                        1.17f,
                        1.177f,
                        1.185f,
                        1.193f,
                        1.2f
                    };
                    // Sets the bound GetValue checks against; without it every lookup would fall
                    // through to 0.
                    created.arcLevelDataLength = created.arcLevelData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// Indexes straight into the table. Level 0 gives 0.14, level 2 gives 0.085, and level 128
        /// or above gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0xF2BallastPowerCalculator cal = Instance;
            if (lightLevel >= cal.arcLevelDataLength)
                return 0;
            return cal.arcLevelData[lightLevel];
        }

        /// <summary>
        /// Always entry 0 of this table (0.14), independent of any light level.
        /// </summary>
        internal static float GetConstantPowerValue()
        {
            return Instance.arcLevelData[0];
        }
    }

    /// <summary>
    /// Lazily built 128-entry lookup with its own measured-looking values, which rise less evenly
    /// than the 0xF1 and 0xF2 tables.
    /// </summary>
    internal class DeviceKey0xF4BallastPowerCalculator
    {
        /// <summary>
        /// Stays null until the first call to GetValue or GetConstantPowerValue.
        /// </summary>
        private static DeviceKey0xF4BallastPowerCalculator instance;

        /// <summary>
        /// Entry 0 (0.55343) is larger than every entry from 1 up to about level 60. Entries 1 to 5
        /// sit almost flat near 0.0804 before the values start rising at level 6.
        /// </summary>
        private float[] arcLevelData;
        private int arcLevelDataLength;

        /// <summary>
        /// Private, so that only Instance can create the object and attach the table.
        /// </summary>
        private DeviceKey0xF4BallastPowerCalculator() { }

        /// <summary>
        /// Creates and fills the table once, on first read, and returns the cached instance
        /// afterwards.
        /// </summary>
        private static DeviceKey0xF4BallastPowerCalculator Instance
        {
            get
            {
                if (instance == null)
                {
                    DeviceKey0xF4BallastPowerCalculator created = new DeviceKey0xF4BallastPowerCalculator();
                    created.arcLevelData = new float[]
                    {
                        0.55343f,
                        0.080511265f,
                        0.08047371f,
                        0.080417395f,
                        0.08046746f,
                        0.08038611f,
                        0.083383605f,
                        0.09169399f,
                        0.09960388f,
                        0.107638925f,
                        0.11554255f,
                        0.1234149f,
                        0.13139987f,
                        0.13930976f,
                        0.14762016f,
                        0.15556759f,
                        0.16346496f,
                        0.17181915f,
                        0.17971653f,
                        0.18781415f,
                        0.19564894f,
                        0.20395307f,
                        0.21188173f,
                        0.21995431f,
                        0.22799562f,
                        0.23629975f,
                        0.24435356f,
                        0.25231352f,
                        0.26074907f,
                        0.26874655f,
                        0.2767941f,
                        0.28476658f,
                        0.293102f,
                        0.3011558f,
                        0.30924094f,
                        0.3176139f,
                        0.32604945f,
                        0.33715707f,
                        0.34584293f,
                        0.3552985f,
                        0.3629393f,
                        0.37103692f,
                        0.37920964f,
                        0.38784543f,
                        0.39544243f,
                        0.404097f,
                        0.41228223f,
                        0.4208179f,
                        0.4286527f,
                        0.4372134f,
                        0.4453423f,
                        0.45342115f,
                        0.4620757f,
                        0.4702547f,
                        0.48119962f,
                        0.48932227f,
                        0.49791425f,
                        0.5075701f,
                        0.51664394f,
                        0.52558637f,
                        0.5344412f,
                        0.544097f,
                        0.55361515f,
                        0.56108075f,
                        0.57325846f,
                        0.58097434f,
                        0.5904862f,
                        0.599097f,
                        0.60760766f,
                        0.61536735f,
                        0.6241283f,
                        0.63263893f,
                        0.64208823f,
                        0.65016085f,
                        0.6583586f,
                        0.66624343f,
                        0.676694f,
                        0.6850169f,
                        0.6946539f,
                        0.7054174f,
                        0.71323967f,
                        0.72099936f,
                        0.72951f,
                        0.7393348f,
                        0.74872154f,
                        0.7599856f,
                        0.77162516f,
                        0.7792597f,
                        0.7870194f,
                        0.79521716f,
                        0.80410326f,
                        0.8146164f,
                        0.82419086f,
                        0.834704f,
                        0.8439656f,
                        0.8527891f,
                        0.86136234f,
                        0.86880916f,
                        0.8775075f,
                        0.88601816f,
                        0.8947791f,
                        0.90554255f,
                        0.9148041f,
                        0.92375284f,
                        0.93332726f,
                        0.9448417f,
                        0.9529768f,
                        0.96330225f,
                        0.9747541f,
                        0.98639363f,
                        0.9925889f,
                        1.0020381f,
                        1.0113623f,
                        1.0227516f,
                        1.0315751f,
                        1.0420257f,
                        1.0488467f,
                        1.0577328f,
                        1.0666815f,
                        1.0750669f,
                        1.0835776f,
                        1.0923386f,
                        1.101475f,
                        1.1122384f,
                        1.1228768f,
                        1.1337028f,
                        1.1413999f,
                        1.1587967f
                    };
                    // Caches the length, 128, for the bound check. It is set after the array, so
                    // the check always sees the real size.
                    created.arcLevelDataLength = created.arcLevelData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// For example, level 6 gives 0.083383605, level 127 gives 1.1587967, and any level of 128
        /// or more gives 0.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0xF4BallastPowerCalculator cal = Instance;
            if (lightLevel >= cal.arcLevelDataLength)
                return 0;
            return cal.arcLevelData[lightLevel];
        }

        /// <summary>
        /// Returns entry 0 (0.55343), which GetValue also returns for level 0.
        /// </summary>
        internal static float GetConstantPowerValue()
        {
            return Instance.arcLevelData[0];
        }
    }

    /// <summary>
    /// Lazily built 128-entry table whose values are an order of magnitude above the 0xF1 to 0xF4
    /// tables. It offers only GetValue, with no constant-value accessor.
    /// </summary>
    internal class DeviceKey0xF6BallastPowerCalculator
    {
        /// <summary>
        /// Null until GetValue first runs.
        /// </summary>
        private static DeviceKey0xF6BallastPowerCalculator instance;

        /// <summary>
        /// Entry 0 (0.21812) is far below entry 1 (6.1777). Entries 1 to 6 stay near 6.17, and from
        /// there the values climb to 15.883 at index 127.
        /// </summary>
        private float[] powerData;
        private int powerDataLength;

        /// <summary>
        /// Private; instances come only from Instance, which attaches the table.
        /// </summary>
        private DeviceKey0xF6BallastPowerCalculator() { }

        /// <summary>
        /// Builds the single instance and its table the first time it is read.
        /// </summary>
        private static DeviceKey0xF6BallastPowerCalculator Instance
        {
            get
            {
                if (instance == null)
                {
                    DeviceKey0xF6BallastPowerCalculator created = new DeviceKey0xF6BallastPowerCalculator();
                    created.powerData = new float[]
                    {
                        0.21812f,
                        6.1777f,
                        6.1755f,
                        6.1654f,
                        6.1796f,
                        6.1665f,
                        6.1923f,
                        6.2369f,
                        6.28f,
                        6.3156f,
                        6.3481f,
                        6.3965f,
                        6.4306f,
                        6.4907f,
                        6.5437f,
                        6.5784f,
                        6.6353f,
                        6.6922f,
                        6.7527f,
                        6.8112f,
                        6.8718f,
                        6.9318f,
                        6.9665f,
                        7.0234f,
                        7.1073f,
                        7.1614f,
                        7.2393f,
                        7.3356f,
                        7.3826f,
                        7.4429f,
                        7.5286f,
                        7.5728f,
                        7.6527f,
                        7.7442f,
                        7.8191f,
                        7.8837f,
                        7.9545f,
                        8.0541f,
                        8.1029f,
                        8.1641f,
                        8.2641f,
                        8.3458f,
                        8.4132f,
                        8.5041f,
                        8.5933f,
                        8.6745f,
                        8.73f,
                        8.8475f,
                        8.9302f,
                        8.9923f,
                        9.1154f,
                        9.2036f,
                        9.2651f,
                        9.3756f,
                        9.4577f,
                        9.5276f,
                        9.6299f,
                        9.7199f,
                        9.7911f,
                        9.8572f,
                        9.9675f,
                        10.058f,
                        10.116f,
                        10.226f,
                        10.332f,
                        10.385f,
                        10.466f,
                        10.569f,
                        10.636f,
                        10.708f,
                        10.798f,
                        10.917f,
                        10.946f,
                        11.051f,
                        11.188f,
                        11.284f,
                        11.337f,
                        11.438f,
                        11.555f,
                        11.631f,
                        11.679f,
                        11.806f,
                        11.905f,
                        11.935f,
                        12.022f,
                        12.108f,
                        12.192f,
                        12.294f,
                        12.395f,
                        12.437f,
                        12.497f,
                        12.592f,
                        12.674f,
                        12.745f,
                        12.848f,
                        12.93f,
                        13.039f,
                        13.136f,
                        13.216f,
                        13.344f,
                        13.451f,
                        13.518f,
                        13.626f,
                        13.69f,
                        13.781f,
                        13.909f,
                        13.969f,
                        14.062f,
                        14.145f,
                        14.229f,
                        14.353f,
                        14.469f,
                        14.574f,
                        14.647f,
                        14.701f,
                        14.811f,
                        14.885f,
                        14.974f,
                        15.053f,
                        15.146f,
                        15.231f,
                        15.344f,
                        15.453f,
                        15.512f,
                        15.568f,
                        15.677f,
                        15.821f,
                        15.883f
                    };
                    // Stores the table size, 128, that GetValue bounds against.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// Level 0 returns 0.21812, level 1 returns 6.1777, level 127 returns 15.883, and level 128
        /// or above returns 0. The entry-0 value is reachable only through level 0 here.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0xF6BallastPowerCalculator cal = Instance;
            if (lightLevel >= cal.powerDataLength)
                return 0;
            return cal.powerData[lightLevel];
        }
    }

    /// <summary>
    /// Another lazily built 128-entry table in the same range as the 0xF6 one but with different
    /// values, exposed only through GetValue.
    /// </summary>
    internal class DeviceKey0xFDBallastPowerCalculator
    {
        /// <summary>
        /// Null until the first lookup creates the instance.
        /// </summary>
        private static DeviceKey0xFDBallastPowerCalculator instance;

        /// <summary>
        /// Entry 0 (0.41099) is far below entry 1 (6.1935). Entries 1 to 6 hold near 6.19, and from
        /// there the values climb to 15.259 at index 127.
        /// </summary>
        private float[] powerData;
        private int powerDataLength;

        /// <summary>
        /// Private; the table is attached only by Instance.
        /// </summary>
        private DeviceKey0xFDBallastPowerCalculator() { }

        /// <summary>
        /// Fills the table on first read and reuses the same instance afterwards.
        /// </summary>
        private static DeviceKey0xFDBallastPowerCalculator Instance
        {
            get
            {
                if (instance == null)
                {
                    DeviceKey0xFDBallastPowerCalculator created = new DeviceKey0xFDBallastPowerCalculator();
                    created.powerData = new float[]
                    {
                        0.41099f,
                        6.1935f,
                        6.1958f,
                        6.1941f,
                        6.1879f,
                        6.1855f,
                        6.1917f,
                        6.2204f,
                        6.256f,
                        6.2963f,
                        6.331f,
                        6.3536f,
                        6.3723f,
                        6.3985f,
                        6.4296f,
                        6.473f,
                        6.5115f,
                        6.5417f,
                        6.5789f,
                        6.6156f,
                        6.653f,
                        6.7122f,
                        6.7498f,
                        6.8011f,
                        6.8573f,
                        6.9123f,
                        6.9513f,
                        7.01f,
                        7.0649f,
                        7.1362f,
                        7.1967f,
                        7.2591f,
                        7.3063f,
                        7.3757f,
                        7.4447f,
                        7.4978f,
                        7.5573f,
                        7.6448f,
                        7.742f,
                        7.815f,
                        7.8665f,
                        7.9357f,
                        8.0012f,
                        8.0813f,
                        8.1706f,
                        8.2666f,
                        8.3345f,
                        8.3911f,
                        8.4632f,
                        8.5356f,
                        8.6436f,
                        8.7532f,
                        8.825f,
                        8.8983f,
                        8.9424f,
                        9.0513f,
                        9.1144f,
                        9.1957f,
                        9.3024f,
                        9.3676f,
                        9.4462f,
                        9.5041f,
                        9.5976f,
                        9.6626f,
                        9.7533f,
                        9.8701f,
                        9.946f,
                        10.011f,
                        10.101f,
                        10.194f,
                        10.252f,
                        10.369f,
                        10.458f,
                        10.515f,
                        10.596f,
                        10.677f,
                        10.766f,
                        10.818f,
                        10.939f,
                        11.036f,
                        11.089f,
                        11.188f,
                        11.302f,
                        11.351f,
                        11.416f,
                        11.521f,
                        11.621f,
                        11.681f,
                        11.733f,
                        11.83f,
                        11.959f,
                        12.018f,
                        12.126f,
                        12.192f,
                        12.258f,
                        12.351f,
                        12.458f,
                        12.56f,
                        12.673f,
                        12.755f,
                        12.77f,
                        12.89f,
                        13.014f,
                        13.092f,
                        13.148f,
                        13.236f,
                        13.353f,
                        13.417f,
                        13.486f,
                        13.599f,
                        13.68f,
                        13.784f,
                        13.87f,
                        13.944f,
                        13.984f,
                        14.126f,
                        14.264f,
                        14.31f,
                        14.386f,
                        14.489f,
                        14.59f,
                        14.677f,
                        14.77f,
                        14.848f,
                        14.898f,
                        14.997f,
                        15.116f,
                        15.259f
                    };
                    // Keeps the bound check in GetValue in step with the 128-entry array.
                    created.powerDataLength = created.powerData.Length;
                    System.Threading.Interlocked.CompareExchange(ref instance, created, null);
                }
                return instance;
            }
        }

        /// <summary>
        /// Level 1 gives 6.1935, level 127 gives 15.259, and any level of 128 or more gives 0
        /// instead of an index error.
        /// </summary>
        public static float GetValue(uint lightLevel)
        {
            DeviceKey0xFDBallastPowerCalculator cal = Instance;
            if (lightLevel >= cal.powerDataLength)
                return 0;
            return cal.powerData[lightLevel];
        }
    }
}

namespace RuntimeServer.Database
{
    using Belridor.Gulliver.Infrastructure.ClientServerFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System;
    using System.IO;

    /// <summary>
    /// Holds the three paths a derived helper works with. Settings that are the same for every
    /// database engine are updated through named commands on the runtime project provider. Backup,
    /// archive, load, the existence check and pool clearing are left to subclasses.
    /// </summary>
    abstract class DatabaseFileServerHelperBase : IDatabaseFileServerHelper
    {
        /// <summary>
        /// Source project file that LoadDatabase restores from.
        /// </summary>
        protected string FilePath { get; private set; }
        /// <summary>
        /// Folder that archived backups go into. Derived code joins it to file names by plain
        /// concatenation.
        /// </summary>
        protected string ArchiveFolder { get; private set; }
        /// <summary>
        /// Working file. It holds the backup that ArchiveDatabaseFile picks up, and also the copy
        /// that LoadDatabase restores from.
        /// </summary>
        protected string BackUpFilePath { get; private set; }

        /// <summary>
        /// Only stores the paths. Nothing is checked or created until one of the operations runs.
        /// </summary>
        public DatabaseFileServerHelperBase(string filePath, string archiveFolder, string backupFilePath)
        {
            this.FilePath = filePath;
            this.ArchiveFolder = archiveFolder;
            this.BackUpFilePath = backupFilePath;
        }

        /// <summary>
        /// Uses RuntimeProjectConnectionString. The SQL Server helper's backup, load and
        /// pool-clearing work goes through ActualRuntimeProjectConnectionString instead.
        /// </summary>
        public bool DatabaseExists()
        {
            return this.DatabaseExists(TorlanorConfiguration.Instance.RuntimeProjectConnectionString);
        }

        public abstract bool DatabaseExists(string connectionString);

        public void SetLoggingTransitionNeeded()
        {
            using (IDBProvider provider = DataAccessManager.NewActualRuntimeProjectProvider("SetLoggingTransitionNeeded"))
            {
                provider.Add("@TransitionNeeded", (byte)1);
                provider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores only the last path segment. For example, "folder/Project.telneria" is saved as
        /// "Project.telneria", with the directory dropped.
        /// </summary>
        public void SetDatabaseFileName(string filePath)
        {
            string fileName = this.GetFileNameFromCompletePath(filePath);

            using (IDBProvider provider = DataAccessManager.NewActualRuntimeProjectProvider("SetDatabaseFileName"))
            {
                provider.Add("@FileName", fileName);
                provider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the upd_NeedsTransferFlagToFalse command, which takes no parameters.
        /// </summary>
        public void SetNeedsTransferFalse()
        {
            using (IDBProvider provider = DataAccessManager.NewActualRuntimeProjectProvider("upd_NeedsTransferFlagToFalse"))
            {
                provider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A new GUID is generated on each call, so every publish stores a value distinct from the
        /// previous one.
        /// </summary>
        public void SetPublishGuid()
        {
            using (IDBProvider provider = DataAccessManager.NewActualRuntimeProjectProvider("SetPublishGUID"))
            {
                provider.Add("@GUID", Guid.NewGuid());
                provider.ExecuteNonQuery();
            }
        }

        public abstract void BackupDatabase();

        public abstract void ArchiveDatabaseFile();

        public abstract FilePublishResult LoadDatabase();

        /// <summary>
        /// Wraps Path.GetFileName, which returns the text after the last directory separator.
        /// </summary>
        protected string GetFileNameFromCompletePath(string filePath)
        {
            return Path.GetFileName(filePath);
        }

        public abstract void ClearConnectionPool();
    }
}

namespace RuntimeServer.Database.SQLServer
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.ClientServerFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Logging;
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// SQL Server version of the file-server helper. It works from connection strings by splitting
    /// them into a server-level string with no database segment, plus a database name.
    /// Administrator calls then run against the server, with that name passed alongside.
    /// </summary>
    [BelridorLogging]
    class SQLServerDatabaseFileServerHelper : DatabaseFileServerHelperBase, IDatabaseFileServerHelper
    {
        /// <summary>
        /// Base name used for archives and for the temporary file that is zipped when Lutx support
        /// is on.
        /// </summary>
        private const string telneriaFileName = "RuntimeProject.telneria";

        public SQLServerDatabaseFileServerHelper(string filePath, string archiveFolder, string backupFilePath)
            : base(filePath, archiveFolder, backupFilePath)
        {
        }

        /// <summary>
        /// Reports whether the named database exists on the server and records the outcome in
        /// ServerStatusInfo.DatabaseStatus. That shared status changes as a side effect of every
        /// check.
        /// </summary>
        public override bool DatabaseExists(string connectionString)
        {
            string dBName = GetDBNameFromDBConnectionString(connectionString);
            try
            {
                if (SQLServerEnquirer.IsDatabasePresent(GetDBConnectionStringWithoutDBName(connectionString), dBName))
                {
                    ServerStatusInfo.Instance.DatabaseStatus = RuntimeDatabaseStatus.PublishedAndCompatible;
                    return true;
                }
                else
                {
                    ServerStatusInfo.Instance.DatabaseStatus = RuntimeDatabaseStatus.NotPublished;
                    return false;
                }
            }
            catch (Exception e)
            {
                // A connection failure is rethrown wrapped in SQLTransportErrorException without
                // being logged here. Any other error is logged and then rethrown unchanged by the
                // throw below.
                if (DBExceptionChecker.IsConnectionFailureException(e))
                {
                    throw new SQLTransportErrorException(e);
                }
                else
                {
                    Log.LogError(e);
                }
                throw;
            }
        }

        /// <summary>
        /// Writes a fresh backup of the live database to BackUpFilePath. If the database is
        /// missing, no backup file exists afterwards. If it is present but not accessible, the
        /// database is dropped instead and again no file is written.
        /// </summary>
        public override void BackupDatabase()
        {
            // Removes any earlier backup first, so that a leftover file is never mistaken for a
            // new one by ArchiveDatabaseFile, which acts only when the file exists.
            if (File.Exists(this.BackUpFilePath))
            {
                File.Delete(this.BackUpFilePath);
            }

            // The administrator calls take a server-level connection string and the database name
            // separately, so the configured string is split in two.
            string projectConnString =
                GetDBConnectionStringWithoutDBName(TorlanorConfiguration.Instance.ActualRuntimeProjectConnectionString);
            string dataBaseName =
                GetDBNameFromDBConnectionString(TorlanorConfiguration.Instance.ActualRuntimeProjectConnectionString);

            try
            {
                if (SQLServerEnquirer.IsDatabasePresent(projectConnString, dataBaseName))
                {
                    if (SQLServerEnquirer.IsDatabaseAccessible(projectConnString, dataBaseName))
                    {
                        SQLServerAdministrator.BackupDatabase(projectConnString, dataBaseName, this.BackUpFilePath, 600, false);
                    }
                    else
                    {
                        // With no accessible database there is nothing to back up, and it is
                        // removed so that a later restore starts from no database of that name.
                        SQLServerAdministrator.DropDatabase(projectConnString, dataBaseName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in RuntimeServer.BackupDatabase");
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless BackupDatabase left a file. Otherwise the file is moved out of
        /// BackUpFilePath into ArchiveFolder under a name that starts with the local time, so
        /// BackUpFilePath is empty afterwards.
        /// </summary>
        public override void ArchiveDatabaseFile()
        {
            if (File.Exists(this.BackUpFilePath))
            {
                string fileName = telneriaFileName;
                // With Lutx support on, the archive takes the configured save extension, while the
                // zipped entry inside it keeps the .telneria name.
                if (TorlanorConfiguration.Instance.EnableLutxSupport)
                {
                    fileName = "RuntimeProject" + TorlanorConfiguration.Instance.SaveFileExtension;
                }
                DateTime currentDateTime = System.DateTime.Now;
                // Prefix is a four-digit year followed by two-digit month, day, hour, minute and
                // second, giving a name shaped like YYYYMMDDhhmmssRuntimeProject.telneria. Two archives
                // in the same second get the same name.
                string dateTimeAppendedFileName = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", currentDateTime.Year,
                    currentDateTime.Month
                    , currentDateTime.Day, currentDateTime.Hour, currentDateTime.Minute, currentDateTime.Second) + fileName;
                if (!Directory.Exists(this.ArchiveFolder))
                {
                    Directory.CreateDirectory(this.ArchiveFolder);
                }

                // Plain concatenation, so the file ends up inside the folder only if ArchiveFolder
                // ends with a directory separator.
                string archiveFileName = this.ArchiveFolder + dateTimeAppendedFileName;
                if (TorlanorConfiguration.Instance.EnableLutxSupport)
                {
                    // The backup is first renamed to RuntimeProject.telneria inside the archive folder,
                    // so that the zip entry gets that fixed name.
                    string tempFilePath = this.ArchiveFolder + telneriaFileName;
                    // File.Move throws when the destination exists, so a stale temporary file from
                    // an earlier run is removed first.
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                    File.Move(this.BackUpFilePath, tempFilePath);

                    Singleton<ZipServiceProvider>.Instance.GetZipProvider().ZipSingleFile(archiveFileName, tempFilePath, null);
                    // The temporary file is removed once zipped, leaving only the timestamped
                    // archive in the folder.
                    File.Delete(tempFilePath);
                }
                else
                {
                    // File.Move throws if an archive of the same timestamped name is already
                    // there.
                    File.Move(this.BackUpFilePath, archiveFileName);
                }
            }
        }

        /// <summary>
        /// Replaces the live database with the contents of FilePath. Returns CorruptFile when that
        /// file is missing, Success when the restore succeeds, and FileWriteError when it fails.
        /// Any backup still sitting at BackUpFilePath is overwritten, so ArchiveDatabaseFile must
        /// run first.
        /// </summary>
        public override FilePublishResult LoadDatabase()
        {
            string dataFileFullyQualifiedName = string.Empty;
            string logFileFullyQualifiedName = string.Empty;

            // Checked before anything is touched, so a missing file leaves the current database as
            // it was.
            if (!File.Exists(this.FilePath))
            {
                return FilePublishResult.InvalidFile;
            }

            // The restore reads from BackUpFilePath, so the project file is copied there,
            // overwriting any file already at that path.
            FileManager.Copy(this.FilePath, this.BackUpFilePath, true);

            string projectConnString =
                GetDBConnectionStringWithoutDBName(TorlanorConfiguration.Instance.ActualRuntimeProjectConnectionString);
            string dataBaseName =
                GetDBNameFromDBConnectionString(TorlanorConfiguration.Instance.ActualRuntimeProjectConnectionString);
            try
            {
                if (SQLServerEnquirer.IsDatabasePresent(projectConnString, dataBaseName))
                {
                    // Open sessions are ended first, so that the detach and restore below are not
                    // blocked by other connections.
                    SQLServerAdministrator.KillAllProcessesOnDatabase(projectConnString, dataBaseName);

                    // Only the default-folder setup detaches the old database. With custom
                    // directories it stays attached and the restore runs against it as is.
                    if (!TorlanorConfiguration.Instance.UseCustomRuntimeDBDirectories)
                    {
                        SQLServerAdministrator.DetachDatabase(projectConnString, dataBaseName, true);
                        // Still being present after a detach means the detach did not take. Its
                        // status is logged, but the method carries on to the restore.
                        if (SQLServerEnquirer.IsDatabasePresent(projectConnString, dataBaseName))
                        {
                            Log.LogError("RuntimeServer.LoadDatabase():Error: Status of database \"{DatabaseName}\" : {DatabaseStatus}",
                                dataBaseName,
                                SQLServerEnquirer.GetDBStatus(projectConnString, dataBaseName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in RuntimeServer.LoadDatabase()");
                throw;
            }

            // Determine file names based on TorlanorConfiguration
            if ( TorlanorConfiguration.Instance.UseCustomRuntimeDBDirectories )
            {
                dataFileFullyQualifiedName = TorlanorConfiguration.Instance.CustomDBDataFilePath;
                logFileFullyQualifiedName = TorlanorConfiguration.Instance.CustomDBLogFilePath;
            }
            else
            {
                // Without custom directories, the data and log files share the common application
                // data folder.
                dataFileFullyQualifiedName = TorlanorConfiguration.Instance.CommonFolderPathWRTCommonApplicationData;
                logFileFullyQualifiedName = dataFileFullyQualifiedName;
            }

            // add file names
            dataFileFullyQualifiedName += Path.DirectorySeparatorChar + dataBaseName + ".mdf";
            logFileFullyQualifiedName += Path.DirectorySeparatorChar + dataBaseName + "_log.LDF";

            string error = string.Empty;

            FilePublishResult retVal = FilePublishResult.Unknown;
            // RestoreDatabase reports failure through its return value and fills error with the
            // reason. Failure is mapped to FileWriteError instead of an exception.
            if (SQLServerAdministrator.RestoreDatabase(projectConnString,
                                                       dataBaseName,
                                                       this.BackUpFilePath,
                                                       dataFileFullyQualifiedName,
                                                       logFileFullyQualifiedName,
                                                       false,
                                                       true,
                                                       out error))
            {
                SQLServerExecute.ExecuteNonQuery(
                    GetDBConnectionStringWithoutDBName(TorlanorConfiguration.Instance.ActualRuntimeProjectConnectionString),
                    dataBaseName, string.Empty);
                retVal = FilePublishResult.PublishSucceded;
            }
            else
            {
                // The error text is logged as a structured value rather than as the message
                // template.
                Log.LogError("{ErrorMessage}", error);
                retVal = FilePublishResult.PublishFailed;
            }

            // Delete the project backup db
            if (File.Exists(this.BackUpFilePath))
                File.Delete(this.BackUpFilePath);

            return retVal;
        }

        public override void ClearConnectionPool()
        {
            // ClearPool empties the pool tied to this connection string. The unopened connection
            // object only carries that string.
            SqlConnection.ClearPool(new SqlConnection(TorlanorConfiguration.Instance.ActualRuntimeProjectConnectionString));
        }

        /// <summary>
        /// Splits on ';', drops every segment whose text contains "database" in any letter case,
        /// and rejoins the rest. For example, "Server=S;Database=D;Integrated Security=true"
        /// becomes "Server=S;Integrated Security=true". A segment is dropped even when only its
        /// value contains that word.
        /// </summary>
        private static string GetDBConnectionStringWithoutDBName(string strProjectConnString)
        {
            StringBuilder builder = new StringBuilder();
            string statement = string.Empty;

            string[] strTab = strProjectConnString.Split(';');

            foreach (string item in strTab)
            {
                statement = item;
                if (!statement.Trim().ToLower(I18NManager.InvariantCulture).Contains("database"))
                {
                    builder.Append(statement + ";");
                }
            }

            // Cuts the final ';' added by the loop. If every segment was dropped, the builder is
            // empty, the length passed is -1, and Substring throws.
            return builder.ToString().Substring(0, builder.Length - 1);
        }

        /// <summary>
        /// Takes the first segment containing "database" in any case and returns the trimmed text
        /// after its first '='. For example, "Server=S; Database = D ;" gives "D".
        /// </summary>
        private static string GetDBNameFromDBConnectionString(string strProjectConnString)
        {
            StringBuilder builder = new StringBuilder();
            string statement = string.Empty;

            string[] strTab = strProjectConnString.Split(';');

            foreach (string item in strTab)
            {
                statement = item;
                if (statement.Trim().ToLower(I18NManager.InvariantCulture).Contains("database"))
                {
                    builder.Append(statement);
                    // Stops at the first match, so a later segment mentioning the word is ignored.
                    break;
                }
            }

            string builderString = builder.ToString();

            int startPos = builderString.IndexOf("=") + 1;
            // Length of everything after the first '='. Because startPos equals IndexOf + 1, the
            // substring runs to the end of the segment. A matching segment with no '=' is returned
            // whole, trimmed.
            int endPos = builderString.Length - (builderString.IndexOf("=") + 1);

            return builderString.Substring(startPos, endPos).Trim();
        }

        /// <summary>
        /// Shared logger for this class's error paths, read from the BelridorLogging holder on every
        /// use.
        /// </summary>
        private static ILogger<SQLServerDatabaseFileServerHelper> Log
        {
            get { return BelridorLogging<SQLServerDatabaseFileServerHelper>.Log; }
        }
    }
}

namespace Belridor.Gulliver.RuntimeServer
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.ClientServerFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Stands between the runtime server and one monitoring observer. It reshapes single activity
    /// updates into the list form the observer takes, and routes validity changes to
    /// MonitorClientLifeManager under the observer's identifier.
    /// </summary>
    public class ActivityClientProxy :
        IActivityClientProxy, IDisposable
    {
        /// <summary>
        /// actual client
        /// </summary>
        protected IMonitorObserver realClient;

        /// <summary>
        /// Client ID
        /// </summary>
        protected MonitorObserverId monitorObserverId;

        /// <summary>
        /// ActivityClientProxy constructor
        /// </summary>
        public ActivityClientProxy(IMonitorObserver client)
        {
            // A null client is rejected here, so realClient is never null in a constructed proxy.
            if (client != null)
            {
                realClient = client;
                // The identifier is read once. MarkAsInvalid and MarkAsValid use this stored
                // value, not a fresh read from the client.
                monitorObserverId = client.Identifier;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.WCFCallbackHelper_ClientHandleInvalid);
            }
        }

        public IMonitorObserver RealClient
        {
            get { return realClient; }
        }

        /// <summary>
        /// when any activity occurred, Runtime Server will call relative method and send
        /// activity information back to client
        /// </summary>
        public virtual void OnActivity(ActivityValue activityValue)
        {
            // convert into list and call list override method
            List<ActivityValue> activityValueList = new List<ActivityValue>();
            activityValueList.Add(activityValue);
            // The observer gets a list holding exactly one value per call. Any exception from
            // Update reaches the caller.
            realClient.Update(activityValueList);
        }

        /// <summary>
        /// release resources
        /// </summary>
        public virtual void Dispose()
        {
            // The Dispose(bool) it calls does nothing, so disposing releases nothing and leaves
            // the client usable.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
        }

        /// <summary>
        /// mark client proxy as invalid when end-user change remote
        /// project
        /// </summary>
        public virtual void MarkAsInvalid()
        {
            // The manager tracks validity by identifier, so this acts on every entry registered
            // under the same identifier.
            MonitorClientLifeManager.Instance.MarkAsInvalid(monitorObserverId);
        }

        /// <summary>
        /// mark client proxy as valid when end-user change remote
        /// project back to the previous remote project
        /// </summary>
        public virtual void MarkAsValid()
        {
            // Reverses MarkAsInvalid for the same identifier through the same manager instance.
            MonitorClientLifeManager.Instance.MarkAsValid(monitorObserverId);
        }
    }
}
