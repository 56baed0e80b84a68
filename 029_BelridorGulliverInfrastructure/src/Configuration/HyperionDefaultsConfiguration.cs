/*
 * Exposes every automatic shade-control setting as a read-only property that loads its value from
 * the hyperionDefaults section of an XML configuration the first time it is read, then caches it.
 * Every getter takes the same path: if its nullable cache field is empty, it stores the built-in
 * default, looks up the add element whose key attribute matches the property's key constant, and
 * keeps the configured value only when the value attribute parses. When no such element exists, it
 * asks the base class to append one that carries the default. Reset empties every cache and
 * resets ConfigAgent, so later reads go back to the configuration. Illuminance thresholds and
 * hysteresis values are cached exactly as read and multiplied by ten on return.
 */
using System;
using System.Globalization;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Derives from ConfigurationBase, whose inherited GetNode and AddMissingKeyValuePair do the
    /// actual XML lookup and write-back. This class supplies only the section path, the key
    /// strings, the parse rules and the defaults. Callers normally reach one shared object through
    /// Instance, but the public constructor also allows separate objects, and each of those keeps
    /// its own cached values.
    /// </summary>
    public class HyperionDefaultsConfiguration : ConfigurationBase
    {
        // Hyperion Defaults Parameters
        private static HyperionDefaultsConfiguration instance;

        /// <summary>
        /// Leaves every cache field null, so nothing is read from the configuration until a
        /// property is first read. The default fields are filled by their initializers before any
        /// getter can run.
        /// </summary>
        public HyperionDefaultsConfiguration() { }

        /// <summary>
        /// Static, so every caller of Instance locks the same monitor. Its initializer runs before
        /// the static property can first be used, so the lock object always exists when Instance
        /// needs it.
        /// </summary>
        private static object instanceLocker = new Object();

        /// <summary>
        /// Cache fields for the general settings. Null means the value has not been loaded since
        /// construction or since the last Reset. Any non-null value is returned without touching
        /// the configuration again. The parse type in each getter decides what text is accepted: a
        /// ushort parse rejects negative or fractional text, and a Byte parse rejects anything
        /// above 255.
        /// </summary>
        private double? workSurfaceHeight;
        private ushort? maximumSunlightPenetration;
        private double? civilTwilight;
        private ushort? minimumTimeBetweenMovement;
        private ushort? hyperionWillMoveShadesTo;
        private ushort? facingDirection;
        private double? heightAboveFloorOpen;
        private double? heightAboveFloorClose;
        private ushort? endOfDayPresetsBlackout;
        private ushort? endOfDayPresetsSheer;
        private Byte? visorPosition;
        /// <summary>
        /// Start and end of day accept either a plain integer or text in the form hours:minutes.
        /// The matching properties show how the colon form becomes a single number.
        /// </summary>
        private ushort? hyperionStartOfDay;
        private ushort? hyperionEndOfDay;
        private ushort? endOfDayShadePosition;
        private ushort? manualOverrideTime;
        private Byte? overrideIndividualShadeGroup;

        /// <summary>
        /// Built-in defaults used when a key is missing or its value fails to parse. A missing key
        /// is also written back to the configuration with this value, so afterwards the file lists
        /// it explicitly. Units follow the suffixes on the key constants below, for example inches
        /// for MaximumSunlightPenetration and WorkSurfaceHeight.
        /// </summary>
        private ushort defaulMaximumSunlightPenetration = 60;
        /// <summary>
        /// Declared as ushort although the property returns double. The value 30 widens to 30.0
        /// when it is copied into the double cache.
        /// </summary>
        private ushort defaultworkSurfaceHeight = 30;
        /// <summary>
        /// Negative default. The double parse in CivilTwilight accepts a leading sign, so a
        /// configured value such as -12 replaces it. A ushort field could not hold such a value.
        /// </summary>
        private double defaultCivilTwilight = -6;
        private ushort defaultMinimumTimeBetweenMovement = 30;
        private ushort defaultHyperionWillMoveShadesTo = 0;
        private ushort defaultFacingDirection = 0;
        private double defaultHeightAboveFloorOpen = 120;
        private double defaultHeightAboveFloorClose = 30;
        private ushort defaultEndOfDayPresetsBlackout = 0;
        private ushort defaultEndOfDayPresetsSheer = 30;
        private Byte defaultVisorPosition = 50;
        /// <summary>
        /// These two defaults are stored as they are. The colon conversion in HyperionStartOfDay
        /// and HyperionEndOfDay applies only to configured text that contains a colon, never to
        /// these numbers.
        /// </summary>
        private ushort defaultHyperionStartOfDay = 2000;
        private ushort defaultHyperionEndOfDay = 2001;
        private ushort defaultEndOfDayShadePosition = 0;
        private ushort defaultManualOverrideTime = 30;
        private Byte defaultOverrideIndividualShadeGroup = 1;

        // Dark Override settings
        private bool? darkOverrideEnabled;
        private ushort? darkOverridePosition;
        /// <summary>
        /// These threshold caches are uint, but their getters parse the text as ushort. A
        /// configured value above 65535 is therefore rejected and the default stays. The cache
        /// keeps the configured number, and the tenfold scaling happens only when the value is
        /// returned.
        /// </summary>
        private uint? darkOverrideForCommonArea;
        private uint? darkOverrideForOfficeWalkway;
        private uint? darkOverrideForOfficeAreaNearWindow;
        private uint? darkOverrideDefaultThreshold;
        private ushort? darkOverrideDelay;
        /// <summary>
        /// Hysteresis caches are ushort and are also multiplied by ten on return. The result is
        /// cast back to ushort rather than widened, unlike the thresholds.
        /// </summary>
        private ushort? darkOverrideHysteresis;

        /// <summary>
        /// Ramp caches for the dark override. There is one default set and one conservative set,
        /// each with sunrise and sunset values for ramp start, low-angle cut-off and ramp end. All
        /// are read as invariant-culture doubles.
        /// </summary>
        private double? darkOverrideSunriseRampStart;
        private double? darkOverrideSunriseLowAngleCutOff;
        private double? darkOverrideSunriseRampEnd;
        private double? darkOverrideSunsetRampStart;
        private double? darkOverrideSunsetLowAngleCutOff;
        private double? darkOverrideSunsetRampEnd;
        private double? darkConservativeOverrideSunriseRampStart;
        private double? darkConservativeOverrideSunriseLowAngleCutOff;
        private double? darkConservativeOverrideSunriseRampEnd;
        private double? darkConservativeOverrideSunsetRampStart;
        private double? darkConservativeOverrideSunsetLowAngleCutOff;
        private double? darkConservativeOverrideSunsetRampEnd;

        /// <summary>
        /// Dark override defaults are in the units of the configuration file and come out ten times
        /// larger from the threshold getters. The common-area default of 1000 is returned as 10000,
        /// and the hysteresis default of 100 as 1000.
        /// </summary>
        private bool defaultDarkOverridEnabled = true;
        private ushort defaultDarkOverridePosition = 100;
        private ushort defaultDarkOverrideForCommonArea = 1000;
        private ushort defaultDarkOverrideForOfficeWalkway = 500;
        private ushort defaultDarkOverrideForOfficeAreaNearWindow = 300;
        private ushort defaultDarkOverrideDefaultThreshold = 300;
        private ushort defaultDarkOverrideDelay = 30;
        private ushort defaultDarkOverrideHysteresis = 100;
        /// <summary>
        /// The names of these default fields mirror the cache field names with the word order
        /// swapped. For example, darkOverrideDefaultSunriseRampStart is the default and
        /// darkOverrideSunriseRampStart is the cache, so check which one an edit touches. Each ramp
        /// value is read on its own, and nothing here checks that start, cut-off and end are in
        /// ascending order.
        /// </summary>
        private double darkOverrideDefaultSunriseRampStart = 0;
        private double darkOverrideDefaultSunriseLowAngleCutOff = 2.3;
        private double darkOverrideDefaultSunriseRampEnd = 15;
        private double darkOverrideDefaultSunsetRampStart = 0;
        private double darkOverrideDefaultSunsetLowAngleCutOff = 2.3;
        private double darkOverrideDefaultSunsetRampEnd = 15;
        /// <summary>
        /// Conservative dark ramp defaults, returned by the DarkOverrideConservative properties.
        /// The defaults are 2 for start, 5.5 for cut-off and 21 for end, on both sunrise and
        /// sunset.
        /// </summary>
        private double darkOverrideConservativeSunriseRampStart = 2;
        private double darkOverrideConservativeSunriseLowAngleCutOff = 5.5;
        private double darkOverrideConservativeSunriseRampEnd = 21;
        private double darkOverrideConservativeSunsetRampStart = 2;
        private double darkOverrideConservativeSunsetLowAngleCutOff = 5.5;
        private double darkOverrideConservativeSunsetRampEnd = 21;

        // Bright Override settings
        private bool? brightOverrideEnabled;
        private ushort? brightOverridePosition;
        private uint? brightOverrideForCommonArea;
        private uint? brightOverrideForOfficeWalkway;
        private uint? brightOverrideForOfficeAreaNearWindow;
        private uint? brightOverrideDefaultThreshold;
        private ushort? brightOverrideDelay;
        private ushort? brightOverrideHysteresis;

        /// <summary>
        /// The bright override is off by default, unlike the dark override. Its area thresholds of
        /// 7000, 6000 and 5000 come out of the getters as 70000, 60000 and 50000.
        /// </summary>
        private bool defaultBrightOverrideEnabled = false;
        private ushort defaultBrightOverridePosition = 0;
        private ushort defaultBrightOverrideForCommonArea = 7000;
        private ushort defaultBrightOverrideForOfficeWalkway = 6000;
        private ushort defaultBrightOverrideForOfficeAreaNearWindow = 5000;
        private ushort defaultBrightOverrideDefaultThreshold = 5000;
        private ushort defaultBrightOverrideDelay = 30;
        /// <summary>
        /// The hysteresis default of 1000 is returned as 10000, which still fits the ushort result
        /// of BrightOverrideHysteresis.
        /// </summary>
        private ushort defaultBrightOverrideHysteresis = 1000;

        // Misc
        private ushort? manualOverrideDisablesHyperion;
        /// <summary>
        /// With the default 0, ManualOverrideTime reads its own key. Only a value of exactly 1
        /// forces that time to 65535.
        /// </summary>
        private ushort defaultManualOverrideDisablesHyperion = 0;

        // Indirect Bright Override settings
        private uint? indirectBrightOverrideForCommonArea;
        /// <summary>
        /// The indirect bright group has thresholds and hysteresis only, with no enabled flag,
        /// position or delay of its own. Its values are scaled by ten on return like the direct
        /// ones.
        /// </summary>
        private uint? indirectBrightOverrideForOfficeWalkway;
        private uint? indirectBrightOverrideForOfficeAreaNearWindow;
        private uint? indirectBrightOverrideDefaultThreshold;
        private ushort? indirectBrightOverrideHysteresis;

        /// <summary>
        /// Indirect bright defaults. 3500 is returned as 35000 and 2500 as 25000, and the
        /// hysteresis default of 500 is returned as 5000.
        /// </summary>
        private ushort defaultIndirectBrightOverrideForCommonArea = 3500;
        private ushort defaultIndirectBrightOverrideForOfficeWalkway = 3000;
        private ushort defaultIndirectBrightOverrideForOfficeAreaNearWindow = 2500;
        private ushort defaultIndirectBrightOverrideDefaultThreshold = 2500;
        private ushort defaultIndirectBrightOverrideHysteresis = 500;

        // Hold Visor Override settings
        private bool? holdVisorOverrideEnabled;
        /// <summary>
        /// Hold visor caches follow the same pattern as the dark override: thresholds and
        /// hysteresis are scaled by ten on return, and the delay is returned unchanged.
        /// </summary>
        private uint? holdVisorOverrideForCommonArea;
        private uint? holdVisorOverrideForOfficeWalkway;
        private uint? holdVisorOverrideForOfficeAreaNearWindow;
        private uint? holdVisorOverrideDefaultThreshold;
        private ushort? holdVisorOverrideDelay;
        private ushort? holdVisorOverrideHysteresis;

        /// <summary>
        /// Hold visor ramp caches. The ones for conservative values are named
        /// holdVisorConservativeOverride..., while the defaults that fill them are named
        /// holdVisorOverrideConservative....
        /// </summary>
        private double? holdVisorOverrideSunriseRampStart;
        private double? holdVisorOverrideSunriseLowAngleCutOff;
        private double? holdVisorOverrideSunriseRampEnd;
        private double? holdVisorOverrideSunsetRampStart;
        private double? holdVisorOverrideSunsetLowAngleCutOff;
        private double? holdVisorOverrideSunsetRampEnd;
        private double? holdVisorConservativeOverrideSunriseRampStart;
        private double? holdVisorConservativeOverrideSunriseLowAngleCutOff;
        private double? holdVisorConservativeOverrideSunriseRampEnd;
        private double? holdVisorConservativeOverrideSunsetRampStart;
        private double? holdVisorConservativeOverrideSunsetLowAngleCutOff;
        private double? holdVisorConservativeOverrideSunsetRampEnd;

        /// <summary>
        /// The hold visor override is off by default. The near-window threshold default of 700
        /// comes back as 7000, and the other thresholds of 1000 come back as 10000.
        /// </summary>
        private bool defaultHoldVisorOverrideEnabled = false;
        private ushort defaultHoldVisorOverrideForCommonArea = 1000;
        private ushort defaultHoldVisorOverrideForOfficeWalkway = 1000;
        private ushort defaultHoldVisorOverrideForOfficeAreaNearWindow = 700;
        private ushort defaultHoldVisorOverrideDefaultThreshold = 1000;
        private ushort defaultHoldVisorOverrideDelay = 30;
        private ushort defaultHoldVisorOverrideHysteresis = 100;
        /// <summary>
        /// All twelve hold visor ramp defaults are 20. The same swapped naming applies as for the
        /// dark ramps: fields containing Default or Conservative directly after Override are the
        /// built-in values, and the others are caches.
        /// </summary>
        private double holdVisorOverrideDefaultSunriseRampStart = 20;
        private double holdVisorOverrideDefaultSunriseLowAngleCutOff = 20;
        private double holdVisorOverrideDefaultSunriseRampEnd = 20;
        private double holdVisorOverrideDefaultSunsetRampStart = 20;
        private double holdVisorOverrideDefaultSunsetLowAngleCutOff = 20;
        private double holdVisorOverrideDefaultSunsetRampEnd = 20;
        private double holdVisorOverrideConservativeSunriseRampStart = 20;
        private double holdVisorOverrideConservativeSunriseLowAngleCutOff = 20;
        private double holdVisorOverrideConservativeSunriseRampEnd = 20;
        private double holdVisorOverrideConservativeSunsetRampStart = 20;
        private double holdVisorOverrideConservativeSunsetLowAngleCutOff = 20;
        private double holdVisorOverrideConservativeSunsetRampEnd = 20;

        /// <summary>
        /// Key strings for the hold visor ramp settings. They must match the key attribute in the
        /// configuration exactly, because the lookup compares them as literal text inside an XPath
        /// predicate.
        /// </summary>
        public const string HoldVisorOverrideDefaultSunriseRampStartKey = "HoldVisorOverrideDefaultSunriseRampStart";
        public const string HoldVisorOverrideDefaultSunriseLowAngleCutOffKey =
            "HoldVisorOverrideDefaultSunriseLowAngleCutOff";
        public const string HoldVisorOverrideDefaultSunriseRampEndKey = "HoldVisorOverrideDefaultSunriseRampEnd";
        public const string HoldVisorOverrideDefaultSunsetRampStartKey = "HoldVisorOverrideDefaultSunsetRampStart";
        public const string HoldVisorOverrideDefaultSunsetLowAngleCutOffKey =
            "HoldVisorOverrideDefaultSunsetLowAngleCutOff";
        public const string HoldVisorOverrideDefaultSunsetRampEndKey = "HoldVisorOverrideDefaultSunsetRampEnd";
        public const string HoldVisorOverrideConservativeSunriseRampStartKey =
            "HoldVisorOverrideConservativeSunriseRampStart";
        public const string HoldVisorOverrideConservativeSunriseLowAngleCutOffKey =
            "HoldVisorOverrideConservativeSunriseLowAngleCutOff";
        public const string HoldVisorOverrideConservativeSunriseRampEndKey =
            "HoldVisorOverrideConservativeSunriseRampEnd";
        public const string HoldVisorOverrideConservativeSunsetRampStartKey =
            "HoldVisorOverrideConservativeSunsetRampStart";
        public const string HoldVisorOverrideConservativeSunsetLowAngleCutOffKey =
            "HoldVisorOverrideConservativeSunsetLowAngleCutOff";
        public const string HoldVisorOverrideConservativeSunsetRampEndKey =
            "HoldVisorOverrideConservativeSunsetRampEnd";

        /// <summary>
        /// Key strings for the dark override ramps. Each one pairs with a DarkOverrideDefault or
        /// DarkOverrideConservative property of the same name without the Key suffix.
        /// </summary>
        public const string DarkOverrideDefaultSunriseRampStartKey = "DarkOverrideDefaultSunriseRampStart";
        public const string DarkOverrideDefaultSunriseLowAngleCutOffKey = "DarkOverrideDefaultSunriseLowAngleCutOff";
        public const string DarkOverrideDefaultSunriseRampEndKey = "DarkOverrideDefaultSunriseRampEnd";
        public const string DarkOverrideDefaultSunsetRampStartKey = "DarkOverrideDefaultSunsetRampStart";
        public const string DarkOverrideDefaultSunsetLowAngleCutOffKey = "DarkOverrideDefaultSunsetLowAngleCutOff";
        public const string DarkOverrideDefaultSunsetRampEndKey = "DarkOverrideDefaultSunsetRampEnd";
        public const string DarkOverrideConservativeSunriseRampStartKey = "DarkOverrideConservativeSunriseRampStart";

        public const string DarkOverrideConservativeSunriseLowAngleCutOffKey =
            "DarkOverrideConservativeSunriseLowAngleCutOff";

        public const string DarkOverrideConservativeSunriseRampEndKey = "DarkOverrideConservativeSunriseRampEnd";
        public const string DarkOverrideConservativeSunsetRampStartKey = "DarkOverrideConservativeSunsetRampStart";

        public const string DarkOverrideConservativeSunsetLowAngleCutOffKey =
            "DarkOverrideConservativeSunsetLowAngleCutOff";

        public const string DarkOverrideConservativeSunsetRampEndKey = "DarkOverrideConservativeSunsetRampEnd";

        // Hyperion Defaults
        public const string MaximumSunlightPenetrationKey = "MaximumSunlightPenetration (inches)";
        /// <summary>
        /// Several keys carry a unit in parentheses, and the whole text, including the space and
        /// the suffix, is the key. An entry written as just WorkSurfaceHeight is not found, so the
        /// default is used and a second entry with the full key is appended.
        /// </summary>
        public const string WorkSurfaceHeightKey = "WorkSurfaceHeight (inches)";
        public const string MinimumTimeBetweenMovementKey = "MinimumTimeBetweenMovement (minutes)";
        public const string CivilTwilightKey = "CivilTwilight";
        public const string HyperionWillMoveShadesToKey = "HyperionWillMoveShadesTo";
        public const string FacingDirectionKey = "FacingDirection (degrees)";
        public const string HeightAboveFloorOpenKey = "HeightAboveFloorOpen (inches)";
        public const string HeightAboveFloorCloseKey = "HeightAboveFloorClose (inches)";
        /// <summary>
        /// The key text here is EndOfDayPresetBlackout, singular, which differs from the property
        /// name. The same holds for EndOfDayPresetSheer on the next line.
        /// </summary>
        public const string EndOfDayPresetsBlackoutKey = "EndOfDayPresetBlackout";
        public const string EndOfDayPresetsSheerKey = "EndOfDayPresetSheer";
        public const string VisorPositionKey = "VisorPosition (%)";
        public const string HyperionStartOfDayKey = "HyperionStartOfDay";
        public const string HyperionEndOfDayKey = "HyperionEndOfDay";
        public const string EndOfDayShadePositionKey = "EndOfDayShadePosition";
        public const string ManualOverrideTimeKey = "ManualOverrideTime (minutes)";
        public const string OverrideIndividualShadeGroupKey = "OverrideIndividualShadeGroup";

        // Dark Override Defaults
        public const string DarkOverrideEnabledKey = "DarkOverrideEnabled";
        /// <summary>
        /// The position keys are marked as percentages, but the getters accept any ushort, so a
        /// value above 100 is returned unchanged.
        /// </summary>
        public const string DarkOverridePositionKey = "DarkOverridePosition (%)";
        public const string DarkOverrideForCommonAreaKey = "DarkOverrideForCommonArea (fc)";
        /// <summary>
        /// The property named OfficeWalkway reads the key for occupants more than six feet from the
        /// window, and OfficeAreaNearWindow reads the key for occupants within six feet. The same
        /// pairing holds in the bright, indirect bright and hold visor groups. XML requires the
        /// less-than sign in the near-window key to be written as &amp;lt; inside the attribute
        /// value, while the XPath lookup compares the decoded text.
        /// </summary>
        public const string DarkOverrideForOfficeWalkwayKey = "DarkOverrideForOfficeAreaOccupants>6Ft.FromWindow (fc)";
        public const string DarkOverrideForOfficeAreaNearWindowKey =
            "DarkOverrideForOfficeAreaOccupants<6Ft.FromWindow (fc)";
        public const string DarkOverrideDefaultThresholdKey = "DarkOverrideDefaultThreshold (fc)";
        public const string DarkOverrideDelayKey = "DarkOverrideDelay (minutes)";
        public const string DarkOverrideHysteresisKey = "DarkOverrideHysteresis (fc)";


        // Bright Override Defaults
        public const string BrightOverrideEnabledKey = "BrightOverrideEnabled";
        public const string BrightOverridePositionKey = "BrightOverridePosition (%)";
        public const string BrightOverrideForCommonAreaKey = "BrightOverrideForCommonArea (fc)";
        /// <summary>
        /// Same mapping as in the dark group: the walkway property reads the key for more than six
        /// feet, and the near-window property reads the one for less than six feet.
        /// </summary>
        public const string BrightOverrideForOfficeWalkwayKey = "BrightOverrideForOfficeAreaOccupants>6Ft.FromWindow (fc)";
        public const string BrightOverrideForOfficeAreaNearWindowKey = "BrightOverrideForOfficeAreaOccupants<6Ft.FromWindow (fc)";
        public const string BrightOverrideDefaultThresholdKey = "BrightOverrideDefaultThreshold (fc)";
        public const string BrightOverrideDelayKey = "BrightOverrideDelay (minutes)";
        public const string BrightOverrideHysteresisKey = "BrightOverrideHysteresis (fc)";



        // Misc
        public const string ManualOverrideDisablesHyperionKey = "ManualOverrideDisablesHyperion";

        // Indirect Bright Override Defaults
        public const string IndirectBrightOverrideForCommonAreaKey = "IndirectBrightOverrideForCommonArea (fc)";
        /// <summary>
        /// Indirect bright keys use the same six-feet wording and the (fc) suffix as the direct
        /// bright keys, so the two groups are told apart only by the Indirect prefix.
        /// </summary>
        public const string IndirectBrightOverrideForOfficeWalkwayKey =
            "IndirectBrightOverrideForOfficeAreaOccupants>6Ft.FromWindow (fc)";

        public const string IndirectBrightOverrideForOfficeAreaNearWindowKey =
            "IndirectBrightOverrideForOfficeAreaOccupants<6Ft.FromWindow (fc)";

        public const string IndirectBrightOverrideDefaultThresholdKey =
            "IndirectBrightOverrideDefaultThreshold (fc)";

        public const string IndirectBrightOverrideHysteresisKey = "IndirectBrightOverrideHysteresis (fc)";


        // Hold Visor Override Defaults
        public const string HoldVisorOverrideEnabledKey = "HoldVisorOverrideEnabled";
        public const string HoldVisorOverridePositionKey = "HoldVisorOverridePosition (%)";
        public const string HoldVisorOverrideForCommonAreaKey = "HoldVisorOverrideForCommonArea (fc)";

        public const string HoldVisorOverrideForOfficeWalkwayKey =
            "HoldVisorOverrideForOfficeAreaOccupants>6Ft.FromWindow (fc)";

        public const string HoldVisorOverrideForOfficeAreaNearWindowKey =
            "HoldVisorOverrideForOfficeAreaOccupants<6Ft.FromWindow (fc)";

        public const string HoldVisorOverrideDefaultThresholdKey = "HoldVisorOverrideDefaultThreshold (fc)";
        public const string HoldVisorOverrideDelayKey = "HoldVisorOverrideDelay (minutes)";
        public const string HoldVisorOverrideHysteresisKey = "HoldVisorOverrideHysteresis (fc)";

        /// <summary>
        /// Creates the shared object on first access and returns that same object afterwards. The
        /// null check and the assignment both happen inside the lock, so two threads arriving
        /// together still receive a single object. The property getters below take no lock, so
        /// simultaneous first reads of one setting may each query the configuration.
        /// </summary>
        public static HyperionDefaultsConfiguration Instance
        {
            get
            {
                lock (instanceLocker)
                {
                    if (instance == null)
                        instance = new HyperionDefaultsConfiguration();

                    return instance;
                }
            }
        }

        private XmlNode GetHyperionDefaults(string key)
        {
            var xpath = "/configuration/hyperionDefaults/add[@key='" + key
                         + "']";
            return GetNode(xpath);
        }

        /// <summary>
        /// Add the missing HyperionDefautls Key value pair to the path
        /// </summary>
        private void AddMissingHyperionDefaultsKeyValuePair(string key, string value)
        {
            // string.Format with no arguments just yields the parent element path. The inherited
            // AddMissingKeyValuePair receives that path together with the key and value to add
            // beneath it.
            var xpath = string.Format(@"/configuration/hyperionDefaults");
            AddMissingKeyValuePair(key, value, xpath);
        }

        /// <summary>
        /// Sets the cache fields listed below back to null, so the next read of each one consults
        /// the configuration again, and then resets ConfigAgent.
        /// </summary>
        public void Reset()
        {
            maximumSunlightPenetration = null;
            workSurfaceHeight = null;
            minimumTimeBetweenMovement = null;
            hyperionWillMoveShadesTo = null;
            facingDirection = null;
            heightAboveFloorOpen = null;
            heightAboveFloorClose = null;
            endOfDayPresetsBlackout = null;
            endOfDayPresetsSheer = null;
            visorPosition = null;
            hyperionStartOfDay = null;
            hyperionEndOfDay = null;
            endOfDayShadePosition = null;
            manualOverrideTime = null;

            overrideIndividualShadeGroup = null;
            darkOverrideEnabled = null;
            darkOverridePosition = null;
            darkOverrideForCommonArea = null;
            darkOverrideForOfficeWalkway = null;
            darkOverrideForOfficeAreaNearWindow = null;
            darkOverrideDefaultThreshold = null;
            darkOverrideDelay = null;
            darkOverrideHysteresis = null;
            brightOverrideEnabled = null;
            brightOverridePosition = null;
            brightOverrideForCommonArea = null;
            brightOverrideForOfficeWalkway = null;
            brightOverrideForOfficeAreaNearWindow = null;
            brightOverrideDefaultThreshold = null;
            brightOverrideDelay = null;
            brightOverrideHysteresis = null;
            // This must be cleared together with manualOverrideTime. While the switch reads 1, the
            // time cache holds the forced 65535, and only clearing both lets a switch now set to 0
            // bring back the configured time.
            manualOverrideDisablesHyperion = null;
            civilTwilight = null;
            indirectBrightOverrideForCommonArea = null;
            indirectBrightOverrideForOfficeWalkway = null;
            indirectBrightOverrideForOfficeAreaNearWindow = null;
            indirectBrightOverrideDefaultThreshold = null;
            indirectBrightOverrideHysteresis = null;
            holdVisorOverrideEnabled = null;
            holdVisorOverrideForCommonArea = null;
            holdVisorOverrideForOfficeWalkway = null;
            holdVisorOverrideForOfficeAreaNearWindow = null;
            holdVisorOverrideDefaultThreshold = null;
            holdVisorOverrideDelay = null;
            holdVisorOverrideHysteresis = null;
            holdVisorOverrideSunriseRampStart = null;
            holdVisorOverrideSunriseLowAngleCutOff = null;
            holdVisorOverrideSunriseRampEnd = null;
            holdVisorOverrideSunsetRampStart = null;
            holdVisorOverrideSunsetLowAngleCutOff = null;
            holdVisorOverrideSunsetRampEnd = null;
            holdVisorConservativeOverrideSunriseRampStart = null;
            holdVisorConservativeOverrideSunriseLowAngleCutOff = null;
            holdVisorConservativeOverrideSunriseRampEnd = null;
            holdVisorConservativeOverrideSunsetRampStart = null;
            holdVisorConservativeOverrideSunsetLowAngleCutOff = null;
            holdVisorConservativeOverrideSunsetRampEnd = null;
            darkOverrideSunriseRampStart = null;
            darkOverrideSunriseLowAngleCutOff = null;
            darkOverrideSunriseRampEnd = null;
            darkOverrideSunsetRampStart = null;
            darkOverrideSunsetLowAngleCutOff = null;
            darkOverrideSunsetRampEnd = null;
            darkConservativeOverrideSunriseRampStart = null;
            darkConservativeOverrideSunriseLowAngleCutOff = null;
            darkConservativeOverrideSunriseRampEnd = null;
            darkConservativeOverrideSunsetRampStart = null;
            darkConservativeOverrideSunsetLowAngleCutOff = null;
            darkConservativeOverrideSunsetRampEnd = null;

            ConfigAgent.Reset();
        }

        // Hyperion Defaults
        public double WorkSurfaceHeight
        {
            // Reads WorkSurfaceHeight (inches) as a double using NumberStyles.Float and the
            // invariant culture. Both 29.5 and 2.95e1 are accepted whatever the machine's locale,
            // while a thousands separator, as in 1,200, makes the parse fail and leaves the
            // default 30.
            get
            {
                if (!workSurfaceHeight.HasValue)
                {
                    // The default is stored before the lookup, so every outcome fills the cache: a
                    // parse failure, a missing node or a good value. Only a value that parses
                    // overwrites it.
                    workSurfaceHeight = defaultworkSurfaceHeight;
                    var node = GetHyperionDefaults(WorkSurfaceHeightKey);
                    // A null node means no add element has this key, and the else branch then
                    // appends the default to the configuration. A node whose value does not parse
                    // is left unchanged in the file and is simply ignored.
                    if (node != null)
                    {
                        double value;
                        if ((Double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture,
                                             out value)))
                            workSurfaceHeight = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(WorkSurfaceHeightKey,
                                                               defaultworkSurfaceHeight.ToString());
                }
                // From here on, the cached value is returned on every call until Reset clears it,
                // even if the configuration changes in the meantime.
                return workSurfaceHeight.Value;
            }
        }

        public ushort MaximumSunlightPenetration
        {
            get
            {
                // Parsed with ushort.TryParse in the current culture. Text such as 60.5, -1 or
                // 70000 fails, and the default 60 remains.
                if (!maximumSunlightPenetration.HasValue)
                {
                    maximumSunlightPenetration = defaulMaximumSunlightPenetration;
                    var node = GetHyperionDefaults(MaximumSunlightPenetrationKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            maximumSunlightPenetration = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(MaximumSunlightPenetrationKey,
                                                               defaulMaximumSunlightPenetration.ToString());
                }
                return maximumSunlightPenetration.Value;
            }
        }

        public ushort MinimumTimeBetweenMovement
        {
            get
            {
                // Minutes, per the key suffix. Any whole number from 0 to 65535 is accepted, and
                // other text keeps the default 30.
                if (!minimumTimeBetweenMovement.HasValue)
                {
                    minimumTimeBetweenMovement = defaultMinimumTimeBetweenMovement;
                    var node = GetHyperionDefaults(MinimumTimeBetweenMovementKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            minimumTimeBetweenMovement = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(MinimumTimeBetweenMovementKey,
                                                               defaultMinimumTimeBetweenMovement.ToString());
                }
                return minimumTimeBetweenMovement.Value;
            }
        }

        public ushort HyperionWillMoveShadesTo
        {
            get
            {
                // The key has no unit suffix. Whatever ushort is configured is returned unchanged,
                // and the default is 0.
                if (!hyperionWillMoveShadesTo.HasValue)
                {
                    hyperionWillMoveShadesTo = defaultHyperionWillMoveShadesTo;
                    var node = GetHyperionDefaults(HyperionWillMoveShadesToKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            hyperionWillMoveShadesTo = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HyperionWillMoveShadesToKey,
                                                               defaultHyperionWillMoveShadesTo.ToString());
                }
                return hyperionWillMoveShadesTo.Value;
            }
        }

        public ushort FacingDirection
        {
            get
            {
                // Degrees, per the key, read as a ushort, so only whole non-negative numbers are
                // accepted. The getter does not limit values to a circle, so 400 is returned as
                // 400.
                if (!facingDirection.HasValue)
                {
                    facingDirection = defaultFacingDirection;
                    var node = GetHyperionDefaults(FacingDirectionKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            facingDirection = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(FacingDirectionKey,
                                                               defaultFacingDirection.ToString());
                }
                return facingDirection.Value;
            }
        }

        public double HeightAboveFloorOpen
        {
            get
            {
                // Double parse with the invariant culture, the same as WorkSurfaceHeight. The
                // default is 120.
                if (!heightAboveFloorOpen.HasValue)
                {
                    heightAboveFloorOpen = defaultHeightAboveFloorOpen;
                    var node = GetHyperionDefaults(HeightAboveFloorOpenKey);
                    if (node != null)
                    {
                        Double value;
                        if ((Double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture,
                                             out value)))
                            heightAboveFloorOpen = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HeightAboveFloorOpenKey,
                                                               defaultHeightAboveFloorOpen.ToString());
                }
                return heightAboveFloorOpen.Value;
            }
        }

        public double HeightAboveFloorClose
        {
            get
            {
                // The default is 30. This getter reads only its own key and does not compare it
                // with HeightAboveFloorOpen, so any relation between the two heights is passed
                // through exactly as configured.
                if (!heightAboveFloorClose.HasValue)
                {
                    heightAboveFloorClose = defaultHeightAboveFloorClose;
                    var node = GetHyperionDefaults(HeightAboveFloorCloseKey);
                    if (node != null)
                    {
                        double value;
                        if (Double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                            CultureInfo.InvariantCulture, out value))
                            heightAboveFloorClose = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HeightAboveFloorCloseKey,
                                                               defaultHeightAboveFloorClose.ToString());
                }
                return heightAboveFloorClose.Value;
            }
        }

        public ushort EndOfDayPresetsBlackout
        {
            get
            {
                // Looks up the singular key EndOfDayPresetBlackout. Whole numbers from 0 to 65535
                // are accepted, and the default is 0.
                if (!endOfDayPresetsBlackout.HasValue)
                {
                    endOfDayPresetsBlackout = defaultEndOfDayPresetsBlackout;
                    var node = GetHyperionDefaults(EndOfDayPresetsBlackoutKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            endOfDayPresetsBlackout = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(EndOfDayPresetsBlackoutKey,
                                                               defaultEndOfDayPresetsBlackout.ToString());
                }
                return endOfDayPresetsBlackout.Value;
            }
        }

        public ushort EndOfDayPresetsSheer
        {
            get
            {
                // Looks up EndOfDayPresetSheer. The default of 30 is kept when the key is missing
                // or holds text that is not a whole number.
                if (!endOfDayPresetsSheer.HasValue)
                {
                    endOfDayPresetsSheer = defaultEndOfDayPresetsSheer;
                    var node = GetHyperionDefaults(EndOfDayPresetsSheerKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            endOfDayPresetsSheer = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(EndOfDayPresetsSheerKey,
                                                               defaultEndOfDayPresetsSheer.ToString());
                }
                return endOfDayPresetsSheer.Value;
            }
        }

        public Byte VisorPosition
        {
            get
            {
                // Byte parse, so 0 to 255 is accepted and 300 falls back to 50. The key is marked
                // as a percentage, but the getter does not cap values at 100.
                if (!visorPosition.HasValue)
                {
                    visorPosition = defaultVisorPosition;
                    var node = GetHyperionDefaults(VisorPositionKey);
                    if (node != null)
                    {
                        Byte value;
                        if ((Byte.TryParse(node.Attributes["value"].Value, out value)))
                            visorPosition = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(VisorPositionKey,
                                                               defaultVisorPosition.ToString());
                }
                return visorPosition.Value;
            }
        }

        public ushort HyperionStartOfDay
        {
            get
            {
                // Accepts two forms. A plain integer such as 450 is stored unchanged. Text with a
                // colon is converted by multiplying the first part by 60 and adding the second, so
                // 7:30 also gives 450.
                if (!hyperionStartOfDay.HasValue)
                {
                    hyperionStartOfDay = defaultHyperionStartOfDay;
                    var node = GetHyperionDefaults(HyperionStartOfDayKey);
                    if (node != null)
                    {
                        string stringValue = node.Attributes["value"].Value;
                        ushort value;
                        // The plain integer test runs first. Text such as 7:30 fails it because of
                        // the colon and falls through to the split.
                        if ((ushort.TryParse(stringValue, out value)))
                            hyperionStartOfDay = value;
                        else //try to parse the time format
                        {
                            // Only the first two parts are used, so in 7:30:15 the trailing part
                            // is ignored and the result is still 450.
                            string[] values = stringValue.Split(':');
                            ushort timeOfDayValueinMinutes, minutevalue;
                            // Both parts must parse as ushort; if either fails, for example in
                            // 7:xx, the default 2000 stays in the cache.
                            if (ushort.TryParse(values[0], out timeOfDayValueinMinutes) &&
                                ushort.TryParse(values[1], out minutevalue))
                            {
                                // Worked example: 7 × 60 + 30 = 450, and the sum is cast to ushort
                                // before it is cached.
                                hyperionStartOfDay = (ushort)((timeOfDayValueinMinutes * 60) + minutevalue);
                            }
                        }
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HyperionStartOfDayKey,
                                                               defaultHyperionStartOfDay.ToString());
                }
                return hyperionStartOfDay.Value;
            }
        }

        public ushort HyperionEndOfDay
        {
            get
            {
                // Accepts the same two forms as HyperionStartOfDay. 18:00 gives 18 × 60 + 0 =
                // 1080, while text that fits neither form leaves the default 2001.
                if (!hyperionEndOfDay.HasValue)
                {
                    hyperionEndOfDay = defaultHyperionEndOfDay;
                    var node = GetHyperionDefaults(HyperionEndOfDayKey);
                    if (node != null)
                    {
                        string stringValue = node.Attributes["value"].Value;
                        ushort value;
                        if ((ushort.TryParse(stringValue, out value)))
                            hyperionEndOfDay = value;
                        else //try to parse the time format
                        {
                            // Only the first two colon-separated parts are used, the same as in
                            // HyperionStartOfDay.
                            string[] values = stringValue.Split(':');
                            ushort timeOfDayValueinMinutes, minutevalue;
                            if (ushort.TryParse(values[0], out timeOfDayValueinMinutes) &&
                                ushort.TryParse(values[1], out minutevalue))
                            {
                                // The first part is multiplied by 60 and the second is added
                                // before the cast to ushort.
                                hyperionEndOfDay = (ushort)((timeOfDayValueinMinutes * 60) + minutevalue);
                            }
                        }
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HyperionEndOfDayKey,
                                                               defaultHyperionEndOfDay.ToString());
                }
                return hyperionEndOfDay.Value;
            }
        }

        public ushort EndOfDayShadePosition
        {
            get
            {
                // Whole-number parse with a default of 0. Non-numeric or negative text keeps 0.
                if (!endOfDayShadePosition.HasValue)
                {
                    endOfDayShadePosition = defaultEndOfDayShadePosition;
                    var node = GetHyperionDefaults(EndOfDayShadePositionKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            endOfDayShadePosition = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(EndOfDayShadePositionKey,
                                                               defaultEndOfDayShadePosition.ToString());
                }
                return endOfDayShadePosition.Value;
            }
        }

        public ushort ManualOverrideTime
        {
            get
            {
                // This check runs on every call, before the cache is consulted. When the
                // ManualOverrideDisablesHyperion switch reads exactly 1, the result is forced to
                // 65535, the largest ushort, and the configured time is never looked up. Reading
                // the switch here can itself append its key to the configuration if the key is
                // missing.
                if (ManualOverrideDisablesHyperion == 1)
                {
                    // The switch is cached too, and Reset clears both fields together, so the two
                    // stay consistent: the forced 65535 lasts until the next Reset.
                    manualOverrideTime = 65535;
                }
                else if (!manualOverrideTime.HasValue)
                {
                    // The default of 30 minutes applies when the switch is not 1 and the key is
                    // missing or its value does not parse.
                    manualOverrideTime = defaultManualOverrideTime;
                    var node = GetHyperionDefaults(ManualOverrideTimeKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            manualOverrideTime = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(ManualOverrideTimeKey,
                                                               defaultManualOverrideTime.ToString());
                }
                return manualOverrideTime.Value;
            }
        }

        public Byte OverrideIndividualShadeGroup
        {
            get
            {
                // Read as a Byte with a default of 1. Values above 255 or non-numeric text keep 1.
                if (!overrideIndividualShadeGroup.HasValue)
                {
                    overrideIndividualShadeGroup = defaultOverrideIndividualShadeGroup;
                    var node = GetHyperionDefaults(OverrideIndividualShadeGroupKey);
                    if (node != null)
                    {
                        Byte value;
                        if ((Byte.TryParse(node.Attributes["value"].Value, out value)))
                            overrideIndividualShadeGroup = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(OverrideIndividualShadeGroupKey,
                                                               defaultOverrideIndividualShadeGroup.ToString());
                }
                return overrideIndividualShadeGroup.Value;
            }
        }

        public double CivilTwilight
        {
            get
            {
                // Signed double with a default of -6. The invariant-culture parse accepts values
                // such as -12 or -6.5.
                if (!civilTwilight.HasValue)
                {
                    civilTwilight = defaultCivilTwilight;
                    var node = GetHyperionDefaults(CivilTwilightKey);
                    if (node != null)
                    {
                        double value;
                        if ((double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            civilTwilight = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(CivilTwilightKey,
                                                               defaultCivilTwilight.ToString());
                }
                return civilTwilight.Value;
            }
        }

        // Dark Override Defaults
        public bool DarkOverrideEnabled
        {
            get
            {
                // bool.TryParse accepts True or False in any letter case, with or without
                // surrounding whitespace. Values such as 1, yes or on fail, and the default true
                // remains. The write-back uses bool.ToString, which produces True, so a written
                // default parses again on the next read.
                if (!darkOverrideEnabled.HasValue)
                {
                    darkOverrideEnabled = defaultDarkOverridEnabled;
                    var node = GetHyperionDefaults(DarkOverrideEnabledKey);
                    if (node != null)
                    {
                        bool value;
                        if ((bool.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideEnabled = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideEnabledKey,
                                                               defaultDarkOverridEnabled.ToString());
                }
                return darkOverrideEnabled.Value;
            }
        }

        public ushort DarkOverridePosition
        {
            get
            {
                // Whole-number parse with a default of 100. The getter does not limit it to 100.
                if (!darkOverridePosition.HasValue)
                {
                    darkOverridePosition = defaultDarkOverridePosition;
                    var node = GetHyperionDefaults(DarkOverridePositionKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverridePosition = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverridePositionKey,
                                                               defaultDarkOverridePosition.ToString());
                }
                return darkOverridePosition.Value;
            }
        }

        public uint DarkOverrideForCommonArea
        {
            get
            {
                // The configured number is cached as read and scaled only on return, so a file
                // value or default of 1000 comes back as 10000. Because the parse is ushort, the
                // largest accepted file value is 65535, which returns 655350 and still fits the
                // uint result.
                if (!darkOverrideForCommonArea.HasValue)
                {
                    darkOverrideForCommonArea = defaultDarkOverrideForCommonArea;
                    var node = GetHyperionDefaults(DarkOverrideForCommonAreaKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideForCommonArea = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideForCommonAreaKey,
                                                               defaultDarkOverrideForCommonArea.ToString());
                }
                // Scaling happens on every read, so the cache always holds the file's unit and
                // repeated reads never multiply twice.
                return (uint)(darkOverrideForCommonArea.Value * 10);
            }
        }

        public uint DarkOverrideForOfficeWalkway
        {
            get
            {
                // Reads the key for occupants more than six feet from the window. The default of
                // 500 is returned as 5000.
                if (!darkOverrideForOfficeWalkway.HasValue)
                {
                    darkOverrideForOfficeWalkway = defaultDarkOverrideForOfficeWalkway;
                    var node = GetHyperionDefaults(DarkOverrideForOfficeWalkwayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideForOfficeWalkway = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideForOfficeWalkwayKey,
                                                               defaultDarkOverrideForOfficeWalkway.ToString());
                }
                return (uint)(darkOverrideForOfficeWalkway.Value * 10);
            }
        }

        public uint DarkOverrideForOfficeAreaNearWindow
        {
            get
            {
                // Reads the key for occupants within six feet of the window. The default of 300 is
                // returned as 3000.
                if (!darkOverrideForOfficeAreaNearWindow.HasValue)
                {
                    darkOverrideForOfficeAreaNearWindow = defaultDarkOverrideForOfficeAreaNearWindow;
                    var node = GetHyperionDefaults(DarkOverrideForOfficeAreaNearWindowKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideForOfficeAreaNearWindow = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideForOfficeAreaNearWindowKey,
                                                               defaultDarkOverrideForOfficeAreaNearWindow.ToString());
                }
                return (uint)(darkOverrideForOfficeAreaNearWindow.Value * 10);
            }
        }

        public uint DarkOverrideDefaultThreshold
        {
            get
            {
                // The default of 300 is returned as 3000. Like the other thresholds, a value above
                // 65535 in the file fails the ushort parse and keeps the default.
                if (!darkOverrideDefaultThreshold.HasValue)
                {
                    darkOverrideDefaultThreshold = defaultDarkOverrideDefaultThreshold;
                    var node = GetHyperionDefaults(DarkOverrideDefaultThresholdKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideDefaultThreshold = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultThresholdKey,
                                                               defaultDarkOverrideDefaultThreshold.ToString());
                }
                return (uint)(darkOverrideDefaultThreshold.Value * 10);
            }
        }

        public ushort DarkOverrideDelay
        {
            get
            {
                // Minutes, per the key, returned without scaling. The default is 30.
                if (!darkOverrideDelay.HasValue)
                {
                    darkOverrideDelay = defaultDarkOverrideDelay;
                    var node = GetHyperionDefaults(DarkOverrideDelayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideDelay = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDelayKey,
                                                               defaultDarkOverrideDelay.ToString());
                }
                return darkOverrideDelay.Value;
            }
        }

        public ushort DarkOverrideHysteresis
        {
            get
            {
                // The stored value is multiplied by ten and cast to ushort, so the default of 100
                // returns 1000.
                if (!darkOverrideHysteresis.HasValue)
                {
                    darkOverrideHysteresis = defaultDarkOverrideHysteresis;
                    var node = GetHyperionDefaults(DarkOverrideHysteresisKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            darkOverrideHysteresis = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideHysteresisKey,
                                                               defaultDarkOverrideHysteresis.ToString());
                }
                // In the default unchecked context the cast keeps only the low 16 bits, so tenfold
                // results are exact only for stored values up to 6553. For example, 7000 × 10 =
                // 70000 comes back as 4464.
                return (ushort)(darkOverrideHysteresis.Value*10);
            }
        }

        // Bright Override Defaults
        public bool BrightOverrideEnabled
        {
            get
            {
                // Same boolean parsing rules as DarkOverrideEnabled, but the default is false, so
                // a missing key is appended as False.
                if (!brightOverrideEnabled.HasValue)
                {
                    brightOverrideEnabled = defaultBrightOverrideEnabled;
                    var node = GetHyperionDefaults(BrightOverrideEnabledKey);
                    if (node != null)
                    {
                        bool value;
                        if ((bool.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideEnabled = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideEnabledKey,
                                                               defaultBrightOverrideEnabled.ToString());
                }
                return brightOverrideEnabled.Value;
            }
        }

        public ushort BrightOverridePosition
        {
            get
            {
                // Whole-number parse with a default of 0, returned unscaled.
                if (!brightOverridePosition.HasValue)
                {
                    brightOverridePosition = defaultBrightOverridePosition;
                    var node = GetHyperionDefaults(BrightOverridePositionKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverridePosition = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverridePositionKey,
                                                               defaultBrightOverridePosition.ToString());
                }
                return brightOverridePosition.Value;
            }
        }

        public uint BrightOverrideForCommonArea
        {
            get
            {
                // The default of 7000 is returned as 70000. The file value is parsed as ushort
                // before scaling.
                if (!brightOverrideForCommonArea.HasValue)
                {
                    brightOverrideForCommonArea = defaultBrightOverrideForCommonArea;
                    var node = GetHyperionDefaults(BrightOverrideForCommonAreaKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideForCommonArea = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideForCommonAreaKey,
                                                               defaultBrightOverrideForCommonArea.ToString());
                }
                return (uint)(brightOverrideForCommonArea.Value * 10);
            }
        }

        public uint BrightOverrideForOfficeWalkway
        {
            get
            {
                // Reads the key for occupants more than six feet from the window. The default of
                // 6000 is returned as 60000.
                if (!brightOverrideForOfficeWalkway.HasValue)
                {
                    brightOverrideForOfficeWalkway = defaultBrightOverrideForOfficeWalkway;
                    var node = GetHyperionDefaults(BrightOverrideForOfficeWalkwayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideForOfficeWalkway = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideForOfficeWalkwayKey,
                                                               defaultBrightOverrideForOfficeWalkway.ToString());
                }
                return (uint)(brightOverrideForOfficeWalkway.Value * 10);
            }
        }

        public uint BrightOverrideForOfficeAreaNearWindow
        {
            get
            {
                // Reads the key for occupants within six feet of the window. The default of 5000
                // is returned as 50000.
                if (!brightOverrideForOfficeAreaNearWindow.HasValue)
                {
                    brightOverrideForOfficeAreaNearWindow = defaultBrightOverrideForOfficeAreaNearWindow;
                    var node = GetHyperionDefaults(BrightOverrideForOfficeAreaNearWindowKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideForOfficeAreaNearWindow = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideForOfficeAreaNearWindowKey,
                                                               defaultBrightOverrideForOfficeAreaNearWindow.ToString());
                }
                return (uint)(brightOverrideForOfficeAreaNearWindow.Value * 10);
            }
        }

        public uint BrightOverrideDefaultThreshold
        {
            get
            {
                // The default of 5000 is returned as 50000, with the same ushort parse and tenfold
                // scaling as the other bright thresholds.
                if (!brightOverrideDefaultThreshold.HasValue)
                {
                    brightOverrideDefaultThreshold = defaultBrightOverrideDefaultThreshold;
                    var node = GetHyperionDefaults(BrightOverrideDefaultThresholdKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideDefaultThreshold = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideDefaultThresholdKey,
                                                               defaultBrightOverrideDefaultThreshold.ToString());
                }
                return (uint)(brightOverrideDefaultThreshold.Value * 10);
            }
        }

        public ushort BrightOverrideDelay
        {
            get
            {
                // Minutes, unscaled, with a default of 30.
                if (!brightOverrideDelay.HasValue)
                {
                    brightOverrideDelay = defaultBrightOverrideDelay;
                    var node = GetHyperionDefaults(BrightOverrideDelayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideDelay = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideDelayKey,
                                                               defaultBrightOverrideDelay.ToString());
                }
                return brightOverrideDelay.Value;
            }
        }

        public ushort BrightOverrideHysteresis
        {
            get
            {
                // The default of 1000 is returned as 10000. The ushort cast keeps only the low 16
                // bits in the default unchecked context, so tenfold results are exact only for
                // stored values up to 6553.
                if (!brightOverrideHysteresis.HasValue)
                {
                    brightOverrideHysteresis = defaultBrightOverrideHysteresis;
                    var node = GetHyperionDefaults(BrightOverrideHysteresisKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            brightOverrideHysteresis = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(BrightOverrideHysteresisKey,
                                                               defaultBrightOverrideHysteresis.ToString());
                }
                return (ushort)(brightOverrideHysteresis.Value*10);
            }
        }

        public uint IndirectBrightOverrideForCommonArea
        {
            get
            {
                // The default of 3500 is returned as 35000. The file value must be a whole number
                // from 0 to 65535.
                if (!indirectBrightOverrideForCommonArea.HasValue)
                {
                    indirectBrightOverrideForCommonArea = defaultIndirectBrightOverrideForCommonArea;
                    var node = GetHyperionDefaults(IndirectBrightOverrideForCommonAreaKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            indirectBrightOverrideForCommonArea = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(IndirectBrightOverrideForCommonAreaKey,
                                                               defaultIndirectBrightOverrideForCommonArea.ToString());
                }
                return (uint)(indirectBrightOverrideForCommonArea.Value * 10);
            }
        }

        public uint IndirectBrightOverrideForOfficeWalkway
        {
            get
            {
                // Reads the indirect key for occupants more than six feet from the window. The
                // default of 3000 is returned as 30000.
                if (!indirectBrightOverrideForOfficeWalkway.HasValue)
                {
                    indirectBrightOverrideForOfficeWalkway = defaultIndirectBrightOverrideForOfficeWalkway;
                    var node = GetHyperionDefaults(IndirectBrightOverrideForOfficeWalkwayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            indirectBrightOverrideForOfficeWalkway = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(IndirectBrightOverrideForOfficeWalkwayKey,
                                                               defaultIndirectBrightOverrideForOfficeWalkway.ToString());
                }
                return (uint)(indirectBrightOverrideForOfficeWalkway.Value * 10);
            }
        }

        public uint IndirectBrightOverrideForOfficeAreaNearWindow
        {
            get
            {
                // Reads the indirect key for occupants within six feet of the window. The default
                // of 2500 is returned as 25000.
                if (!indirectBrightOverrideForOfficeAreaNearWindow.HasValue)
                {
                    indirectBrightOverrideForOfficeAreaNearWindow = defaultIndirectBrightOverrideForOfficeAreaNearWindow;
                    var node = GetHyperionDefaults(IndirectBrightOverrideForOfficeAreaNearWindowKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            indirectBrightOverrideForOfficeAreaNearWindow = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(IndirectBrightOverrideForOfficeAreaNearWindowKey,
                                                               defaultIndirectBrightOverrideForOfficeAreaNearWindow
                                                                   .ToString());
                }
                return (uint)(indirectBrightOverrideForOfficeAreaNearWindow.Value * 10);
            }
        }

        public uint IndirectBrightOverrideDefaultThreshold
        {
            get
            {
                // The default of 2500 is returned as 25000, scaled the same way as the other
                // indirect thresholds.
                if (!indirectBrightOverrideDefaultThreshold.HasValue)
                {
                    indirectBrightOverrideDefaultThreshold = defaultIndirectBrightOverrideDefaultThreshold;
                    var node = GetHyperionDefaults(IndirectBrightOverrideDefaultThresholdKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            indirectBrightOverrideDefaultThreshold = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(IndirectBrightOverrideDefaultThresholdKey,
                                                               defaultIndirectBrightOverrideDefaultThreshold.ToString());
                }
                return (uint)(indirectBrightOverrideDefaultThreshold.Value * 10);
            }
        }

        public ushort IndirectBrightOverrideHysteresis
        {
            get
            {
                // The default of 500 is returned as 5000. As with the other hysteresis getters,
                // the ushort cast keeps only the low 16 bits, so stored values above 6553 are not
                // returned tenfold.
                if (!indirectBrightOverrideHysteresis.HasValue)
                {
                    indirectBrightOverrideHysteresis = defaultIndirectBrightOverrideHysteresis;
                    var node = GetHyperionDefaults(IndirectBrightOverrideHysteresisKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            indirectBrightOverrideHysteresis = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(IndirectBrightOverrideHysteresisKey,
                                                               defaultIndirectBrightOverrideHysteresis.ToString());
                }
                return (ushort) (indirectBrightOverrideHysteresis.Value*10);
            }
        }

        public ushort ManualOverrideDisablesHyperion
        {
            get
            {
                // Read as a ushort with a default of 0. ManualOverrideTime compares it with
                // exactly 1, so other nonzero values such as 2 have no effect there.
                if (!manualOverrideDisablesHyperion.HasValue)
                {
                    manualOverrideDisablesHyperion = defaultManualOverrideDisablesHyperion;
                    var node = GetHyperionDefaults(ManualOverrideDisablesHyperionKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            manualOverrideDisablesHyperion = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(ManualOverrideDisablesHyperionKey,
                                                               defaultManualOverrideDisablesHyperion.ToString());
                }
                return manualOverrideDisablesHyperion.Value;
            }
        }

        // Hold Visor Override Defaults
        public bool HoldVisorOverrideEnabled
        {
            get
            {
                // Same boolean parsing rules as DarkOverrideEnabled. The default is false, so this
                // override stays off unless the file says True.
                if (!holdVisorOverrideEnabled.HasValue)
                {
                    holdVisorOverrideEnabled = defaultHoldVisorOverrideEnabled;
                    var node = GetHyperionDefaults(HoldVisorOverrideEnabledKey);
                    if (node != null)
                    {
                        bool value;
                        if ((bool.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideEnabled = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideEnabledKey,
                                                               defaultHoldVisorOverrideEnabled.ToString());
                }
                return holdVisorOverrideEnabled.Value;
            }
        }

        public uint HoldVisorOverrideForCommonArea
        {
            get
            {
                // The default of 1000 is returned as 10000. Text that is not a whole number from 0
                // to 65535 keeps the default.
                if (!holdVisorOverrideForCommonArea.HasValue)
                {
                    holdVisorOverrideForCommonArea = defaultHoldVisorOverrideForCommonArea;
                    var node = GetHyperionDefaults(HoldVisorOverrideForCommonAreaKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideForCommonArea = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideForCommonAreaKey,
                                                               defaultHoldVisorOverrideForCommonArea.ToString());
                }
                return (uint)(holdVisorOverrideForCommonArea.Value * 10);
            }
        }

        public uint HoldVisorOverrideForOfficeWalkway
        {
            get
            {
                // Reads the key for occupants more than six feet from the window. The default of
                // 1000 is returned as 10000.
                if (!holdVisorOverrideForOfficeWalkway.HasValue)
                {
                    holdVisorOverrideForOfficeWalkway = defaultHoldVisorOverrideForOfficeWalkway;
                    var node = GetHyperionDefaults(HoldVisorOverrideForOfficeWalkwayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideForOfficeWalkway = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideForOfficeWalkwayKey,
                                                               defaultHoldVisorOverrideForOfficeWalkway.ToString());
                }
                return (uint)(holdVisorOverrideForOfficeWalkway.Value * 10);
            }
        }

        public uint HoldVisorOverrideForOfficeAreaNearWindow
        {
            get
            {
                // Reads the key for occupants within six feet of the window. The default of 700 is
                // returned as 7000.
                if (!holdVisorOverrideForOfficeAreaNearWindow.HasValue)
                {
                    holdVisorOverrideForOfficeAreaNearWindow = defaultHoldVisorOverrideForOfficeAreaNearWindow;
                    var node = GetHyperionDefaults(HoldVisorOverrideForOfficeAreaNearWindowKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideForOfficeAreaNearWindow = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideForOfficeAreaNearWindowKey,
                                                               defaultHoldVisorOverrideForOfficeAreaNearWindow
                                                                   .ToString());
                }
                return (uint)(holdVisorOverrideForOfficeAreaNearWindow.Value * 10);
            }
        }

        public uint HoldVisorOverrideDefaultThreshold
        {
            get
            {
                // The default of 1000 is returned as 10000, scaled the same way as the other hold
                // visor thresholds.
                if (!holdVisorOverrideDefaultThreshold.HasValue)
                {
                    holdVisorOverrideDefaultThreshold = defaultHoldVisorOverrideDefaultThreshold;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultThresholdKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideDefaultThreshold = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultThresholdKey,
                                                               defaultHoldVisorOverrideDefaultThreshold.ToString());
                }
                return (uint)(holdVisorOverrideDefaultThreshold.Value * 10);
            }
        }

        public ushort HoldVisorOverrideDelay
        {
            get
            {
                // Minutes, unscaled, with a default of 30.
                if (!holdVisorOverrideDelay.HasValue)
                {
                    holdVisorOverrideDelay = defaultHoldVisorOverrideDelay;
                    var node = GetHyperionDefaults(HoldVisorOverrideDelayKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideDelay = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDelayKey,
                                                               defaultHoldVisorOverrideDelay.ToString());
                }
                return holdVisorOverrideDelay.Value;
            }
        }

        public ushort HoldVisorOverrideHysteresis
        {
            get
            {
                // The default of 100 is returned as 1000, with the same ushort cast after the
                // tenfold multiply as the other hysteresis getters.
                if (!holdVisorOverrideHysteresis.HasValue)
                {
                    holdVisorOverrideHysteresis = defaultHoldVisorOverrideHysteresis;
                    var node = GetHyperionDefaults(HoldVisorOverrideHysteresisKey);
                    if (node != null)
                    {
                        ushort value;
                        if ((ushort.TryParse(node.Attributes["value"].Value, out value)))
                            holdVisorOverrideHysteresis = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideHysteresisKey,
                                                               defaultHoldVisorOverrideHysteresis.ToString());
                }
                return (ushort)(holdVisorOverrideHysteresis.Value*10);
            }
        }

        // Hold visor sunrise & sunset ramp
        public double? HoldVisorOverrideDefaultSunriseRampStart
        {
            get
            {
                // Declared as double? but never returns null once read, because the default is put
                // in the cache before the lookup. It is parsed as an invariant-culture double, and
                // the default is 20.
                if (!holdVisorOverrideSunriseRampStart.HasValue)
                {
                    holdVisorOverrideSunriseRampStart = holdVisorOverrideDefaultSunriseRampStart;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultSunriseRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorOverrideSunriseRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultSunriseRampStartKey,
                                                               holdVisorOverrideDefaultSunriseRampStart.ToString());
                }
                // The nullable field is returned directly. After the block above it always has a
                // value.
                return holdVisorOverrideSunriseRampStart;
            }
        }

        public double? HoldVisorOverrideDefaultSunriseLowAngleCutOff
        {
            get
            {
                // The write-back passes the cache field rather than the default field. At that
                // point the cache has just been set to the default, so the same 20 is written.
                // This works only because the default is assigned before the lookup; moving that
                // assignment after the lookup would change what is written.
                if (!holdVisorOverrideSunriseLowAngleCutOff.HasValue)
                {
                    holdVisorOverrideSunriseLowAngleCutOff = holdVisorOverrideDefaultSunriseLowAngleCutOff;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultSunriseLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorOverrideSunriseLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultSunriseLowAngleCutOffKey,
                                                               holdVisorOverrideSunriseLowAngleCutOff.ToString());
                }
                return holdVisorOverrideSunriseLowAngleCutOff;
            }
        }

        public double? HoldVisorOverrideDefaultSunriseRampEnd
        {
            get
            {
                // Sunrise ramp end for the hold visor. The default is 20, and the write-back uses
                // the just-filled cache.
                if (!holdVisorOverrideSunriseRampEnd.HasValue)
                {
                    holdVisorOverrideSunriseRampEnd = holdVisorOverrideDefaultSunriseRampEnd;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultSunriseRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorOverrideSunriseRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultSunriseRampEndKey,
                                                               holdVisorOverrideSunriseRampEnd.ToString());
                }
                return holdVisorOverrideSunriseRampEnd;
            }
        }

        public double? HoldVisorOverrideDefaultSunsetRampStart
        {
            get
            {
                // Sunset ramp start for the hold visor. It has its own key and cache, independent
                // of the sunrise values, and its default is 20.
                if (!holdVisorOverrideSunsetRampStart.HasValue)
                {
                    holdVisorOverrideSunsetRampStart = holdVisorOverrideDefaultSunsetRampStart;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultSunsetRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorOverrideSunsetRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultSunsetRampStartKey,
                                                               holdVisorOverrideSunsetRampStart.ToString());
                }
                return holdVisorOverrideSunsetRampStart;
            }
        }

        public double? HoldVisorOverrideDefaultSunsetLowAngleCutOff
        {
            get
            {
                // Sunset low-angle cut-off, default 20. A value such as 12.5 is accepted in
                // invariant-culture form; a comma as the decimal mark fails the parse and keeps
                // 20.
                if (!holdVisorOverrideSunsetLowAngleCutOff.HasValue)
                {
                    holdVisorOverrideSunsetLowAngleCutOff = holdVisorOverrideDefaultSunsetLowAngleCutOff;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultSunsetLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorOverrideSunsetLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultSunsetLowAngleCutOffKey,
                                                               holdVisorOverrideSunsetLowAngleCutOff.ToString());
                }
                return holdVisorOverrideSunsetLowAngleCutOff;
            }
        }

        public double? HoldVisorOverrideDefaultSunsetRampEnd
        {
            get
            {
                // Sunset ramp end for the hold visor, default 20. Like the rest of this group, it
                // returns a double? that is never null after the first read.
                if (!holdVisorOverrideSunsetRampEnd.HasValue)
                {
                    holdVisorOverrideSunsetRampEnd = holdVisorOverrideDefaultSunsetRampEnd;
                    var node = GetHyperionDefaults(HoldVisorOverrideDefaultSunsetRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorOverrideSunsetRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideDefaultSunsetRampEndKey,
                                                               holdVisorOverrideSunsetRampEnd.ToString());
                }
                return holdVisorOverrideSunsetRampEnd;
            }
        }

        // Dark Override Defaults
        public double? DarkOverrideDefaultSunriseRampStart
        {
            get
            {
                // Dark sunrise ramp start, default 0. Unlike most ramp getters, this one writes
                // back the default field rather than the cache, but both hold 0 at that moment.
                if (!darkOverrideSunriseRampStart.HasValue)
                {
                    darkOverrideSunriseRampStart = darkOverrideDefaultSunriseRampStart;
                    var node = GetHyperionDefaults(DarkOverrideDefaultSunriseRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkOverrideSunriseRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultSunriseRampStartKey,
                                                               darkOverrideDefaultSunriseRampStart.ToString());
                }
                return darkOverrideSunriseRampStart;
            }
        }

        public double? DarkOverrideDefaultSunriseLowAngleCutOff
        {
            get
            {
                // Dark sunrise low-angle cut-off, default 2.3, parsed with the invariant culture
                // so the decimal mark must be a period.
                if (!darkOverrideSunriseLowAngleCutOff.HasValue)
                {
                    darkOverrideSunriseLowAngleCutOff = darkOverrideDefaultSunriseLowAngleCutOff;
                    var node = GetHyperionDefaults(DarkOverrideDefaultSunriseLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkOverrideSunriseLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultSunriseLowAngleCutOffKey,
                                                               darkOverrideSunriseLowAngleCutOff.ToString());
                }
                return darkOverrideSunriseLowAngleCutOff;
            }
        }

        public double? DarkOverrideDefaultSunriseRampEnd
        {
            get
            {
                // Dark sunrise ramp end, default 15.
                if (!darkOverrideSunriseRampEnd.HasValue)
                {
                    darkOverrideSunriseRampEnd = darkOverrideDefaultSunriseRampEnd;
                    var node = GetHyperionDefaults(DarkOverrideDefaultSunriseRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkOverrideSunriseRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultSunriseRampEndKey,
                                                               darkOverrideSunriseRampEnd.ToString());
                }
                return darkOverrideSunriseRampEnd;
            }
        }

        public double? DarkOverrideDefaultSunsetRampStart
        {
            get
            {
                // Dark sunset ramp start, default 0, read from its own key independently of the
                // sunrise values.
                if (!darkOverrideSunsetRampStart.HasValue)
                {
                    darkOverrideSunsetRampStart = darkOverrideDefaultSunsetRampStart;
                    var node = GetHyperionDefaults(DarkOverrideDefaultSunsetRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkOverrideSunsetRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultSunsetRampStartKey,
                                                               darkOverrideSunsetRampStart.ToString());
                }
                return darkOverrideSunsetRampStart;
            }
        }

        public double? DarkOverrideDefaultSunsetLowAngleCutOff
        {
            get
            {
                // Dark sunset low-angle cut-off, default 2.3.
                if (!darkOverrideSunsetLowAngleCutOff.HasValue)
                {
                    darkOverrideSunsetLowAngleCutOff = darkOverrideDefaultSunsetLowAngleCutOff;
                    var node = GetHyperionDefaults(DarkOverrideDefaultSunsetLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkOverrideSunsetLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultSunsetLowAngleCutOffKey,
                                                               darkOverrideSunsetLowAngleCutOff.ToString());
                }
                return darkOverrideSunsetLowAngleCutOff;
            }
        }

        public double? DarkOverrideDefaultSunsetRampEnd
        {
            get
            {
                // Dark sunset ramp end, default 15. It is returned as a double? that is never null
                // after the first read.
                if (!darkOverrideSunsetRampEnd.HasValue)
                {
                    darkOverrideSunsetRampEnd = darkOverrideDefaultSunsetRampEnd;
                    var node = GetHyperionDefaults(DarkOverrideDefaultSunsetRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkOverrideSunsetRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideDefaultSunsetRampEndKey,
                                                               darkOverrideSunsetRampEnd.ToString());
                }
                return darkOverrideSunsetRampEnd;
            }
        }

        public double? HoldVisorOverrideConservativeSunriseRampStart
        {
            get
            {
                // Conservative hold visor sunrise ramp start. The cache is
                // holdVisorConservativeOverrideSunriseRampStart and the default field is
                // holdVisorOverrideConservativeSunriseRampStart, which holds 20.
                if (!holdVisorConservativeOverrideSunriseRampStart.HasValue)
                {
                    holdVisorConservativeOverrideSunriseRampStart = holdVisorOverrideConservativeSunriseRampStart;
                    var node = GetHyperionDefaults(HoldVisorOverrideConservativeSunriseRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorConservativeOverrideSunriseRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideConservativeSunriseRampStartKey,
                                                               holdVisorConservativeOverrideSunriseRampStart.ToString
                                                                   ());
                }
                return holdVisorConservativeOverrideSunriseRampStart;
            }
        }

        public double? HoldVisorOverrideConservativeSunriseLowAngleCutOff
        {
            get
            {
                if (!holdVisorConservativeOverrideSunriseLowAngleCutOff.HasValue)
                {
                    // The default is copied into the cache before the lookup, so the later
                    // write-back of the cache writes 20.
                    holdVisorConservativeOverrideSunriseLowAngleCutOff =
                        holdVisorOverrideConservativeSunriseLowAngleCutOff;
                    var node = GetHyperionDefaults(HoldVisorOverrideConservativeSunriseLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorConservativeOverrideSunriseLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideConservativeSunriseLowAngleCutOffKey,
                                                               holdVisorConservativeOverrideSunriseLowAngleCutOff
                                                                   .ToString());
                }
                return holdVisorConservativeOverrideSunriseLowAngleCutOff;
            }
        }

        public double? HoldVisorOverrideConservativeSunriseRampEnd
        {
            get
            {
                if (!holdVisorConservativeOverrideSunriseRampEnd.HasValue)
                {
                    // Conservative hold visor sunrise ramp end, default 20.
                    holdVisorConservativeOverrideSunriseRampEnd = holdVisorOverrideConservativeSunriseRampEnd;
                    var node = GetHyperionDefaults(HoldVisorOverrideConservativeSunriseRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorConservativeOverrideSunriseRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideConservativeSunriseRampEndKey,
                                                               holdVisorConservativeOverrideSunriseRampEnd.ToString());
                }
                return holdVisorConservativeOverrideSunriseRampEnd;
            }
        }

        public double? HoldVisorOverrideConservativeSunsetRampStart
        {
            get
            {
                if (!holdVisorConservativeOverrideSunsetRampStart.HasValue)
                {
                    // Conservative hold visor sunset ramp start, default 20, with the same
                    // cache-then-lookup order as the sunrise getters.
                    holdVisorConservativeOverrideSunsetRampStart = holdVisorOverrideConservativeSunsetRampStart;
                    var node = GetHyperionDefaults(HoldVisorOverrideConservativeSunsetRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorConservativeOverrideSunsetRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideConservativeSunsetRampStartKey,
                                                               holdVisorConservativeOverrideSunsetRampStart.ToString
                                                                   ());
                }
                return holdVisorConservativeOverrideSunsetRampStart;
            }
        }

        public double? HoldVisorOverrideConservativeSunsetLowAngleCutOff
        {
            get
            {
                if (!holdVisorConservativeOverrideSunsetLowAngleCutOff.HasValue)
                {
                    // Conservative hold visor sunset low-angle cut-off, default 20.
                    holdVisorConservativeOverrideSunsetLowAngleCutOff =
                        holdVisorOverrideConservativeSunsetLowAngleCutOff;
                    var node = GetHyperionDefaults(HoldVisorOverrideConservativeSunsetLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorConservativeOverrideSunsetLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideConservativeSunsetLowAngleCutOffKey,
                                                               holdVisorConservativeOverrideSunsetLowAngleCutOff
                                                                   .ToString());
                }
                return holdVisorConservativeOverrideSunsetLowAngleCutOff;
            }
        }

        public double? HoldVisorOverrideConservativeSunsetRampEnd
        {
            get
            {
                if (!holdVisorConservativeOverrideSunsetRampEnd.HasValue)
                {
                    // Conservative hold visor sunset ramp end, default 20. This is the last of the
                    // twelve hold visor ramp values.
                    holdVisorConservativeOverrideSunsetRampEnd = holdVisorOverrideConservativeSunsetRampEnd;
                    var node = GetHyperionDefaults(HoldVisorOverrideConservativeSunsetRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            holdVisorConservativeOverrideSunsetRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(HoldVisorOverrideConservativeSunsetRampEndKey,
                                                               holdVisorConservativeOverrideSunsetRampEnd.ToString());
                }
                return holdVisorConservativeOverrideSunsetRampEnd;
            }
        }

        public double? DarkOverrideConservativeSunriseRampStart
        {
            get
            {
                if (!darkConservativeOverrideSunriseRampStart.HasValue)
                {
                    // Conservative dark sunrise ramp start, default 2. The cache is
                    // darkConservativeOverrideSunriseRampStart, and the default field is
                    // darkOverrideConservativeSunriseRampStart.
                    darkConservativeOverrideSunriseRampStart = darkOverrideConservativeSunriseRampStart;
                    var node = GetHyperionDefaults(DarkOverrideConservativeSunriseRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkConservativeOverrideSunriseRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideConservativeSunriseRampStartKey,
                                                               darkConservativeOverrideSunriseRampStart.ToString());
                }
                return darkConservativeOverrideSunriseRampStart;
            }
        }

        public double? DarkOverrideConservativeSunriseLowAngleCutOff
        {
            get
            {
                if (!darkConservativeOverrideSunriseLowAngleCutOff.HasValue)
                {
                    // Conservative dark sunrise low-angle cut-off, default 5.5, parsed with the
                    // invariant culture.
                    darkConservativeOverrideSunriseLowAngleCutOff = darkOverrideConservativeSunriseLowAngleCutOff;
                    var node = GetHyperionDefaults(DarkOverrideConservativeSunriseLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkConservativeOverrideSunriseLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideConservativeSunriseLowAngleCutOffKey,
                                                               darkConservativeOverrideSunriseLowAngleCutOff
                                                                   .ToString());
                }
                return darkConservativeOverrideSunriseLowAngleCutOff;
            }
        }

        public double? DarkOverrideConservativeSunriseRampEnd
        {
            get
            {
                if (!darkConservativeOverrideSunriseRampEnd.HasValue)
                {
                    // Conservative dark sunrise ramp end, default 21.
                    darkConservativeOverrideSunriseRampEnd = darkOverrideConservativeSunriseRampEnd;
                    var node = GetHyperionDefaults(DarkOverrideConservativeSunriseRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkConservativeOverrideSunriseRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideConservativeSunriseRampEndKey,
                                                               darkConservativeOverrideSunriseRampEnd.ToString());
                }
                return darkConservativeOverrideSunriseRampEnd;
            }
        }

        public double? DarkOverrideConservativeSunsetRampStart
        {
            get
            {
                if (!darkConservativeOverrideSunsetRampStart.HasValue)
                {
                    // Conservative dark sunset ramp start, default 2.
                    darkConservativeOverrideSunsetRampStart = darkOverrideConservativeSunsetRampStart;
                    var node = GetHyperionDefaults(DarkOverrideConservativeSunsetRampStartKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkConservativeOverrideSunsetRampStart = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideConservativeSunsetRampStartKey,
                                                               darkConservativeOverrideSunsetRampStart.ToString());
                }
                return darkConservativeOverrideSunsetRampStart;
            }
        }

        public double? DarkOverrideConservativeSunsetLowAngleCutOff
        {
            get
            {
                if (!darkConservativeOverrideSunsetLowAngleCutOff.HasValue)
                {
                    // Conservative dark sunset low-angle cut-off, default 5.5.
                    darkConservativeOverrideSunsetLowAngleCutOff = darkOverrideConservativeSunsetLowAngleCutOff;
                    var node = GetHyperionDefaults(DarkOverrideConservativeSunsetLowAngleCutOffKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkConservativeOverrideSunsetLowAngleCutOff = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideConservativeSunsetLowAngleCutOffKey,
                                                               darkConservativeOverrideSunsetLowAngleCutOff.ToString());
                }
                return darkConservativeOverrideSunsetLowAngleCutOff;
            }
        }

        public double? DarkOverrideConservativeSunsetRampEnd
        {
            get
            {
                if (!darkConservativeOverrideSunsetRampEnd.HasValue)
                {
                    // Conservative dark sunset ramp end, default 21. Like every ramp getter, it
                    // caches the first result until Reset clears this field.
                    darkConservativeOverrideSunsetRampEnd = darkOverrideConservativeSunsetRampEnd;
                    var node = GetHyperionDefaults(DarkOverrideConservativeSunsetRampEndKey);
                    if (node != null)
                    {
                        double value;
                        if (
                            (double.TryParse(node.Attributes["value"].Value, NumberStyles.Float,
                                             CultureInfo.InvariantCulture, out value)))
                            darkConservativeOverrideSunsetRampEnd = value;
                    }
                    else
                        AddMissingHyperionDefaultsKeyValuePair(DarkOverrideConservativeSunsetRampEndKey,
                                                               darkConservativeOverrideSunsetRampEnd.ToString());
                }
                return darkConservativeOverrideSunsetRampEnd;
            }
        }
    }
}
