namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines White Tunable Fixture Configurations Constants
    /// </summary>
    public class WhiteTuningFixtureConstants
    {
        /// <summary>
        /// Represents the white tuning fixture info id
        /// </summary>
        public const string WHITETUNINGFIXTUREINFOID = "WHITETUNININGMANUFACTURERLISTID";

        /// <summary>
        /// Represents the Manufacturer name id
        /// </summary>
        public const string MANUFACTURERNAMEID = "MANUFACTURERID";

        /// <summary>
        /// Represents the Manufacturer name
        /// </summary>
        public const string MANUFACTURERNAME = "Manufacturer_Name";

        /// <summary>
        /// Represents the Manufacturer model number id 
        /// </summary>
        public const string MANUFACTURERMODELNUMBERID = "MANUFACTURERMODELNUMBERID";

        /// <summary>
        /// Represents the manufacturer of the fixture
        /// </summary>
        public const string MANUFACTURERMODELNUMBER = "Manufacturer_ModelNumber";

        /// <summary>
        /// Represents colorTemperatureLoadId
        /// </summary>
        public const string COLORTEMPLOADID = "WHITETUNABLELOADSID";

        /// <summary>
        /// Represents intensityLoadsId
        /// </summary>
        public const string INTENSITYLOADID = "INTENSITYLOADSID";

        /// <summary>
        /// Represents the lamp wattage of the fixture
        /// </summary>
        public const string LAMPWATTAGE = "LAMPWATTAGE";

        /// <summary>
        /// Represents the Ballast Driver
        /// </summary>
        public const string BALLASTDRIVER = "BALLASTDRIVER";

        /// <summary>
        /// Represents the colortemp low end
        /// </summary>
        public const string COLORTEMPLOWEND = "COLORTEMPLOWEND";

        /// <summary>
        /// Represents the colortemp high end
        /// </summary>
        public const string COLORTEMPHIGHEND = "COLORTEMPHIGHEND";

        /// <summary>
        /// Represents the intensity low end
        /// </summary>
        public const string INTENSITYLOWEND = "INTENSITYLOWEND";

        /// <summary>
        /// Represents the intensity high end
        /// </summary>
        public const string INTENSITYHIGHEND = "INTENSITYHIGHEND";

        /// <summary>
        /// Represents the voltageid
        /// </summary>
        public const string VOLTAGEID = "VOLTAGEID";

        /// <summary>
        /// Represents whether the fixture is configuration is for
        /// </summary>
        public const string IsConfiguration = "IsConfiguration";
    }
}
