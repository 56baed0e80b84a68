/*
 * Turns a client subscription expression such as Area.12.LightLevel or
 * Area.*.LightLevel.5.filtered into the monitor identifiers that the subscription framework
 * watches. The public entry point runs a fixed sequence. It checks the text against the regular
 * expression, splits it on dots into a SubscriptionParameters value, and confirms that the object
 * type, property name and subtype name real runtime types and properties. Only then does it build
 * identifiers through the runtime object manager reached via ServiceLocator. Each check throws a
 * descriptive exception on bad input instead of quietly returning false. Tolerance and subtype do
 * not affect which identifiers are built; they go back to the caller through out parameters.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.RuntimeServer.Exceptions;

namespace Belridor.Gulliver.RuntimeServer
{
    public static class SubscriptionExpressionParser
    {
        #region Private constants
        /// <summary>
        /// This constant is used for parsing and validation of user input for subscription expression
        /// against required regular expression. 
        /// This is defined such that the expression contains at the minimum 
        /// entity type (ex: area/outputgroup/deviceendpoint etc.)
        /// property name (ex: level/state/powerusage etc.)
        /// 
        /// Also, any one of the below could be optional to find out Instances of a given type
        /// * SubType (ex: roller / sheer / solar / filtered etc.)
        /// * Object Id (ex. 12 or *)
        /// * Tolerance 
        /// </summary>
        private const string regularExpression =
            @"^([a-zA-Z]+)(\.)((\*)|([0-9]+))(\.)((\*)|([A-Za-z]+))((\.[0-9]+)?)((\.[a-zA-Z]+)?)$";

        /// <summary>
        /// Matched case-insensitively, because both callers lower-case the subtype before comparing
        /// it to this value.
        /// </summary>
        private const string FILTERED_CONSTANT = "filtered";
        #endregion

        #region Public methods

        /// <summary>
        /// Generates List of MonitorIdentifiers which will be used to fetch the state of object by substription framework.
        /// </summary>
        /// <param name="subscriptionExpression"></param>
        /// <returns></returns>
        public static List<WildcardMonitorIdentifier> GenerateListOfMonitorIdentifiers(string subscriptionExpression)
        {
            // The values are still computed by the three-argument overload, but this overload
            // drops tolerance and subtype and keeps only the identifiers.
            int? frqTolarance;
            string subType;
            return GenerateListOfMonitorIdentifiers(subscriptionExpression, out frqTolarance, out subType);
        }

        public static List<WildcardMonitorIdentifier> GenerateListOfMonitorIdentifiers(string subscriptionExpression, out int? tolerance, out string subType)
        {
            var monitorIdentifiers = new List<WildcardMonitorIdentifier>();
            // Out parameters must be assigned on every path, so they start as no tolerance and an
            // empty subtype.
            tolerance = null;
            subType=string.Empty;
            // HasValidSyntax returns true or throws InvalidSyntaxException, so a malformed
            // expression reaches the caller as an exception.
            if (HasValidSyntax(subscriptionExpression))
            {
                SubscriptionParameters subscriptionParameters = Split(subscriptionExpression);
                // The semantic checks throw InvalidSubscriptionParametersException on an unknown
                // type, property or subtype, so identifiers are built only from names the runtime
                // knows.
                if (HasValidSemantics(subscriptionParameters))
                {
                    monitorIdentifiers = GenerateListOfMonitorIdentifiers(subscriptionParameters);
                  
                }
                // For Area.*.LightLevel.5.filtered this hands back tolerance 5 and subtype
                // "filtered" after the identifiers are built.
                tolerance = subscriptionParameters.Tolerance;
                subType = subscriptionParameters.SubType;
            }
         return monitorIdentifiers;
        }

       
        #endregion

        #region Private methods

        /// <summary>
        /// Builds one or more identifiers for each requested property number, choosing between a
        /// specific instance, an expanded filtered wildcard, or a wildcard plus its related
        /// wildcards.
        /// </summary>
        private static List<WildcardMonitorIdentifier> GenerateListOfMonitorIdentifiers(SubscriptionParameters subscriptionParameters)
        {
            var monitorIdentifiers = new List<WildcardMonitorIdentifier>();
            var runtimePropertyNumbers = new List<ushort>();
            Enum objectType = null;
            // The object type is parsed again from the string; HasValidSemantics has already
            // confirmed that Enum.TryParse accepts it, so the cast to ObjectType below relies on
            // that earlier check.
            EnumExtensionMethods.TryParse(objectType, typeof(ObjectType), subscriptionParameters.ObjectType, out objectType);
            
            // A "*" property asks for every property number the runtime object manager lists for
            // the object type, so one expression can yield many identifiers.
            if (subscriptionParameters.PropertyName.CompareTo("*") == 0)
            {
                runtimePropertyNumbers.AddRange(ServiceLocator.Instance.RuntimeObjectManager.GetRuntimePropertyNumbersForObjectType((ObjectType)objectType));
                }
            else
            {
                Enum publishedRuntimePropertyEnum = null;
                EnumExtensionMethods.TryParse(publishedRuntimePropertyEnum, typeof(PublishedRuntimePropertyNameEnum), subscriptionParameters.PropertyName, out publishedRuntimePropertyEnum);
                // Converting the enum member gives its numeric value, for example LightLevel
                // becomes property number 1.
                runtimePropertyNumbers.Add(Convert.ToUInt16(publishedRuntimePropertyEnum));
            }

            foreach (ushort runtimePropertyNumber in runtimePropertyNumbers)
            {

                // The object id is tested first, so Area.12.LightLevel.filtered gives one specific
                // identifier and IsFiltered is ignored.
                if (subscriptionParameters.ObjectId != null)//not a wildcard case
                {
                    monitorIdentifiers.Add((WildcardMonitorIdentifier)ServiceLocator.Instance.RuntimeObjectManager.GetMonitorIdentifier((ObjectType)objectType, (uint)subscriptionParameters.ObjectId, runtimePropertyNumber));
                }
                else if (subscriptionParameters.IsFiltered)//wildcard monitor identifier is filtered monitor
                {
                    // In the filtered case only the expanded identifiers are added, not the
                    // wildcard itself.
                    var filterMonitorIdentifiers =ServiceLocator.Instance.RuntimeObjectManager.ExpandWildcardMonitorIdentifier(new WildcardMonitorIdentifier((ObjectType)objectType, runtimePropertyNumber));
                    monitorIdentifiers.AddRange((IEnumerable<WildcardMonitorIdentifier>)filterMonitorIdentifiers);
                        }
                        else //wildcard monitor identifiers covering all instances
                {
                        // In the unfiltered case the wildcard for all instances is added first,
                        // followed by the related wildcards the runtime object manager reports for
                        // it.
                        WildcardMonitorIdentifier wildcardMonitorIdentifier = new WildcardMonitorIdentifier((ObjectType)objectType, runtimePropertyNumber);
                        monitorIdentifiers.Add(wildcardMonitorIdentifier);
                        monitorIdentifiers.AddRange((IEnumerable<WildcardMonitorIdentifier>)ServiceLocator.Instance.RuntimeObjectManager.GetRelatedWildcardMonitorIdentifiers(wildcardMonitorIdentifier));
                    }
                }
            return monitorIdentifiers;
            }        

        private static bool HasValidSyntax(string subscriptionExpression)
        {
            // The pattern requires letters, a dot, digits or "*", a dot, and letters or "*". It
            // then allows an optional dot with digits (tolerance) and an optional dot with letters
            // (subtype), anchored at both ends.
            Regex regex = new Regex(regularExpression);
            if (regex.IsMatch(subscriptionExpression))
                return true;

            // This method never returns false; a null expression makes Regex.IsMatch throw
            // ArgumentNullException before this line.
            throw new InvalidSyntaxException(subscriptionExpression);
        }

        private static SubscriptionParameters Split(string subscriptionExpression)
        {
            // The syntax check guarantees three to five parts: type, id, property, then optional
            // tolerance and optional subtype in that order.
            var array = subscriptionExpression.Split('.');
            // "*" becomes a null id, meaning all instances. A digit run larger than uint.MaxValue
            // passes the pattern but makes Convert.ToUInt32 throw OverflowException.
            uint? objectId = array[1] == "*" ? (uint?)null : Convert.ToUInt32(array[1]);
            // The pattern makes a fourth part either all digits or all letters, so this test tells
            // a tolerance from a subtype. An empty string would also pass All, but the pattern
            // needs at least one character.
            bool hasTolerance = array.Length >= 4 && array[3].All(char.IsDigit);
            int? tolerance = !hasTolerance ? (int?)null : Convert.ToInt32(array[3]);
            // Traces: Area.12.LightLevel gives length 3 and an empty subtype;
            // Area.12.LightLevel.filtered gives length 4, no tolerance and subtype "filtered";
            // Area.*.LightLevel.5.filtered gives length 5, tolerance 5 and subtype "filtered".
            string subType = (array.Length == 5) ? array[4] : (array.Length == 4 && !hasTolerance) ? array[3] : string.Empty;

            return new SubscriptionParameters(array[0], objectId, array[2], tolerance, subType);
        }

        /// <summary>
        /// Read-only holder for the split expression; IsFiltered is worked out once in the
        /// constructor rather than on each read.
        /// </summary>
        private struct SubscriptionParameters
        {
            private string objectType;
            private uint? objectId;
            private string propertyName;
            private int? tolerance;
            private string subType;
            private bool isFiltered;

            public SubscriptionParameters(string objectType, uint? objectId, string propertyName, int? tolerance, string subType)
            {
                this.objectId = objectId;
                this.objectType = objectType;
                this.propertyName = propertyName;
                this.tolerance = tolerance;
                this.subType = subType;
                this.isFiltered = false;
                // ToLower needs a non-null subtype; Split always passes an empty string when none
                // is given.
                if (string.Compare(subType.ToLower(), FILTERED_CONSTANT) == 0)
                {
                    this.isFiltered = true;
                }
            }
            public string ObjectType { get { return objectType; } }
            public uint? ObjectId { get { return objectId; } }
            public string PropertyName { get { return propertyName; } }
            public int? Tolerance { get { return tolerance; } }
            public string SubType { get { return subType; } }
            public bool IsFiltered { get { return isFiltered; } }
        }

        /// <summary>
        /// Object type is checked first because its parsed value feeds the property check, and
        /// &amp;&amp; stops at the first failing check.
        /// </summary>
        private static bool HasValidSemantics(SubscriptionParameters subscriptionParameters)
        {
            ObjectType objectType;
            if (DoesObjectTypeHasValidSemantics(subscriptionParameters.ObjectType, out objectType) &&
                DoesPropertyNameHasValidSemantics(objectType, subscriptionParameters.PropertyName) &&
                IsSubTypeHaveValidSemantics(subscriptionParameters))
                return true;

            return false;
        }

        private static bool IsSubTypeHaveValidSemantics(SubscriptionParameters subscriptionParameters)
        {
            ObjectType objectType;
            // A subtype is accepted if it is empty, "filtered" in any casing, or the name of an
            // ObjectType; any other text makes the last call throw with the subtype as the message
            // argument.
            return string.IsNullOrEmpty(subscriptionParameters.SubType) ||
                   string.Compare(subscriptionParameters.SubType.ToLower(), FILTERED_CONSTANT) == 0 ||
                   DoesObjectTypeHasValidSemantics(
                       subscriptionParameters.SubType,
                       out objectType);
        }
        /// <summary>
        /// Returns true with the parsed type, or throws InvalidSubscriptionParametersException
        /// naming the rejected text.
        /// </summary>
        private static bool DoesObjectTypeHasValidSemantics(string objectTypeString, out ObjectType objectType)
        {
            objectType = 0;
            // This Enum.TryParse overload is case-sensitive, so the text must match the ObjectType
            // member's casing exactly.
            if (Enum.TryParse<ObjectType>(objectTypeString, out objectType))
                return true;

            throw new InvalidSubscriptionParametersException(objectTypeString);
        }

        /// <summary>
        /// Returns true or throws; "*" is accepted for any object type without asking the runtime
        /// object manager.
        /// </summary>
        private static bool DoesPropertyNameHasValidSemantics(ObjectType objectType, string propertyName)
        {
            Enum propertyValue = null;
            if (propertyName.CompareTo("*") == 0)
                return true;

            // A named property passes only if it is a member of PublishedRuntimePropertyNameEnum
            // and the runtime object manager reports that the object type defines that property
            // number.
            if (EnumExtensionMethods.TryParse(propertyValue, typeof(PublishedRuntimePropertyNameEnum), propertyName, out propertyValue))
            {
                if (ServiceLocator.Instance.RuntimeObjectManager.IsObjectTypeDefinedForPropertyNumber(objectType, Convert.ToUInt16(propertyValue)))
                    return true;
            }
            // Both failure cases, an unknown name or a property the object type lacks, end here
            // with the type and property in the exception.
            throw new InvalidSubscriptionParametersException(objectType.ToString(), propertyName);
        }

        /// <summary>
        /// Member names are the property names clients write in expressions, and the values are the
        /// runtime property numbers sent to the runtime object manager. Some names share a number,
        /// such as LightLevel and ShadePosition (1) and SelectedScene and SelectedPreset (67). All
        /// values fit in ushort, which the Convert.ToUInt16 calls require.
        /// </summary>
        internal enum PublishedRuntimePropertyNameEnum : int
        {
            // Device Runtime Properties
            IsOn = 254,
            
            // Area Runtime Properties
            AreaLightingState = 91,

            // Area Light Level
            LightLevel = 1,

            // Area Power
            Power = 253,

            // MaxPower
            MaxPower = 247,

            // Response Recieved For All Connected Devices
            ResponseRecievedForAllConnectedDevices = 251,

            // Response Received For All Connected Devices Without Ballasts
            ResponseReceivedForAllConnectedDevicesWithoutBallasts = 230,

            // Response Received For All Connected Ballasts
            ResponseReceivedForAllConnectedBallasts = 229,

            // Number of Lamps Failed
            NumberOfLampsFailed = 252,

            // Number Of Device Failure
            NumberOfDeviceFailure = 244,
            
            // Non Load Shedding Power
            NonLoadSheddingPower = 250,

            // Active Preset
            // ReSharper disable once UnusedMember.Local
            SelectedScene = 67,

            // Daylighting State
            DaylightingState = 45114,

            // Lamp Status
            LampStatus = 249,
            
            // Response Recieved
            ResponseRecieved = 72,

            // Ballast Status
            BallastStatus = 246,
          
            // Device Resource diag Info
            DeviceDiagInfo = 29,
            
            // Dali Emergency Test Result
            DaliEmergencyTestResult = 79,

            // Hyperion Mode
            HyperionModeData = 41,

            // Current Shade Position
            ShadePosition = 1,

            // Active Preset
            SelectedPreset = 67,

            // Runtime State Of Phantom Button
            ActiveVariableState = 42,

            // Runtime State Of Dry Contact
            SensorFaultState = 50,

            // Photo Value
            PhotoValue = 56,

            // Shadow Sensor Reading
            ShadowSensorReading = 62,

            // Sensor Group Status
            SensorGroupReading = 242,

            // Load Shed Enabled
            LoadShedEnabled = 74,

            // Alert Count
            AlertCount = 240,

            // Leaf Alert Count
            LeafAlertCount = 235,

            // System Alert Count
            SystemAlertCount = 239,

            // ReadEnabledState
            EnableState = 99,

            // Power Usage By SquareFeet
            PowerUsageBySquareFeet = 238,

            // SquareFeet
            SquareFeet = 237,

            // Energy Savings By Strategy
            EnergySavingsByStrategy = 236,

            // Power And Energy Saving Data
            PowerAndEnergySavingsData = 2,

            // Dark overridden threshold
            DarkModulatedThreshold = 98,

            // Bright overridden threshold percentage
            BrightnessThreshold = 101,

            // Hyperion Enable State
            HyperionEnableStateData = 31,

            // Hyperion Threshold Mode
            HyperionThresholdMode = 96,

            // Hyperion Bright Override Shade Position
            HyperionBrightOverridePosition = 104,

            // Hyperion Dark Override Shade Position
            HyperionDarkOverridePosition = 105,

            // Hyperion Visor Position
            HyperionVisorPosition = 106,

            // Hyperion Visor Threshold
            HyperionVisorThreshold = 107,

            // Hyperion Sun On Facade
            SunOnFacade = 109,

            // Error Level
            ErrorLevel = 94,

            // SWLC Alert Count
            SWLCAlertCount = 233,

            // SWLC DaylightingCap
            SWLCDaylightingCap = 232,

            // DaylightingCapAtGainGroup
            DaylightingCapAtGainGroupLevel = 100,

            // TimeClock Verification State
            TimeClockVerificationState = 92,
          
            // Partition Wall Status
            PartitionWallStatus = 71,

            // Load Chase State
            SequenceState = 15,

            // Load Chase Step
            SequenceStep = 52,

            // TimeClock Enable State
            TimeclockEnableState = 78,

            // Lamps Near End Of Life
            LampsNearingEndOfLife = 90,

            MaxSunlightPenetration = 45245,

            WorkSurfaceHeight = 45246,

            ManualOverrideTimeout = 45247,

            DarkOverrideDelay = 45248,

            DarkOverrideHysteresis = 45249,

            DirectBrightOverrideHysteresis = 45250,
            
            InDirectBrightOverrideThreshold = 45251,

            HyperionVisorOverrideThreshold = 45260,

            HyperionDarkOverrideThreshold = 45258,

            HyperionBrightOverrideThreshold = 45259,

            InDirectBrightOverrideHysteresis = 45252,

            HyperionReEnableDelay = 45253,

            VisorOverrideDelay = 45254,

            VisorOverrideHysteresis = 45255,

            MinTimeBetweenShadeMovements = 45256,

            // Current Load Shed Amount
            CurrentLoadShedAmount = 73,

            // Device State
            DeviceState = 70,

            // Occupancy State
            OccupancyStatus = 16,

            OccupancyProcessingState = 45113,

            // Space Utilization
            SpaceUtilization = 231,

            // LampHoursRemaining
            LampHoursRemaining = 224,

            // LampHoursUsed
            LampHoursUsed = 89,

            LampLifeExpectancy = 45226,

            HyperionEnableState = 223,

            CurrentHyperionMode = 222,

            FutureHyperionMode = 221,

            CountdownTimeout = 220,

            FutureShadeLevel = 219,

            LightLevelWithoutBlinkWarn = 218,

            FutureHyperionInformation = 217,

            // Level
            CurrentLevel = 4,

            // TimeClock EventTime
            TimeClockEventTime = 108,

            // GoalLoadSheddingAmount
            GoalLoadShedAmount = 45207,

            // LoadSheddingAllowed
            LoadSheddingAllowed = 45208,

            //Space Operating Temperature
            OperatingTemperature = 80,

            //Space EcoMode
            EcoMode = 81,

            //Space FanMode
            FanMode = 82,

            //Space OperatingMode
            OperatingMode = 83,

            //Space System Mode
            SystemMode = 86,

            //Space ScheduleStatus
            ScheduleStatus = 87,

            //Space CallStatus
            CallStatus = 88,

            //Space RelativeHumidity
            RelativeHumidity = 112,

            //Space FanStatus
            FanStatus = 102,

            //Space FaultStatus
            FaultStatus = 103,

            //Space TemperatureQFormat
            TemperatureQFormat = 113,

            //Space CoolSetPointQFormat
            CoolSetPointQFormat = 114,

            //Space HeatSetPointQFormat
            HeatSetPointQFormat = 115,

            //Space SingleSetPointQFormat
            SingleSetPointQFormat = 116,

            //Space PositiveDriftQFormat
            PositiveDriftQFormat = 117,

            //Space NegativeDriftQFormat
            NegativeDriftQFormat = 118,

            //Space HVACPower
            HVACPower = 215,

            // Calculated CallStatus
            CalculatedCallStatus = 214,

            //Space ChangeOverSensorMissing
            ChangeOverSensorMissing = 65533,

            // Space CannotReachSetPoint
            CannotReachSetPoint = 65532,

            // Space Freeze Protection Active
            FreezeProtectionActive = 65531,

            // Space Invalid Water Temperature
            InvalidWaterTemperature = 65530
        }

        #endregion
    }
}
