/*
 * Models one configurable LED classic fixture as a domain object whose chosen options live in an
 * info record plus separate chassis and shell finishes. The static constructor attaches validation
 * and wiring rules to property names and to the assign command, and SetPropertyInternal runs
 * PreValidate before any value is stored. New fixtures take the calculator's default solution,
 * while fetched ones come from the cache, the database reader or a CSV property map; loaders fill
 * the backing fields directly and then add the fixture to the cache. Option changes get a solution
 * from the calculator, which InitalizeFromLedClassicFixtureSolution applies in a fixed order so
 * each setter's rules see compatible earlier values. The model number is formatted from the codes
 * of all chosen options, and GetAllPossibleDimensionValues flags which options fit the current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Adds three pieces of state to Fixture: the info record that fixes the chosen dimensions, and
    /// the chassis and shell finishes; load type, voltage, lamp values and the rest come from the
    /// base class.
    /// </summary>
    public class LedClassicFixture : Fixture
    {
        /// <summary>
        /// The loaders and SetPropertyInternal write these fields directly, while the public and
        /// private setters go through SetProperty so that rules and change events run.
        /// </summary>
        private LedClassicFixtureInfo ledClassicFixtureInfo;
        private LedClassicFixtureChassisFinish chassisFinish;
        private LedClassicFixtureShellFinish shellFinish;


        /// <summary>
        /// Runs once for the type; each Create call ties a rule and its message key to
        /// LedClassicFixture and a property name, or to a second type such as AssignItemCommand, so
        /// the rule framework can check them.
        /// </summary>
        static LedClassicFixture()
        {
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(LedClassicFixture), "Name", I18NStringKey.FIXTURENAME_UNIQUE_ERROR);

            // Allows 0 to 15 characters, so "Kitchen Downlight" (17 characters) fails; the dot
            // does not match a line break, so a multi-line name fails as well.
            StringValidationRules.Create(typeof(LedClassicFixture), "Name", I18NStringKey.FIXTURENAME_LENGTH_ERROR, "^.{0,15}$");

            StringValidationRules.Create(typeof(LedClassicFixture), "Notes", I18NStringKey.FIXTURENOTES_LENGTH_ERROR, "^.{0,512}$");

            StringValidationRules.Create(typeof(LedClassicFixture), "FixtureDescription", I18NStringKey.FIXTUREDESCRIPTION_LENGTH_ERROR, "^.{0,100}$");

            // Accepts only word characters, punctuation, whitespace and symbols in any number,
            // including none.
            StringValidationRules.Create(typeof(LedClassicFixture), "FixtureDescription", I18NStringKey.FIXTUREDESCRIPTION_VALIDCHAR_ERROR, "^[\\w\\p{P}\\s\\p{S}]*$");

            // The three alternatives accept the empty string, one non-space character, or text
            // that starts and ends with non-space; "Lobby" and "A" pass, " Lobby" and "Lobby "
            // fail.
            StringValidationRules.Create(typeof(LedClassicFixture), "FixtureDescription", I18NStringKey.FIXTUREDESCRIPTION_WHITESPACE_ERROR, "^\\S.*\\S$|^\\S$|^$");

            // Both bounds are inclusive: wattage 0 to 9999, and quantity 1 to 999 (next rule), so
            // a fixture with zero lamps is rejected.
            RangeValidationRules<Int32>.Create(typeof(LedClassicFixture), "LampWattage", I18NStringKey.LAMP_WATTAGE_DOMAIN_ERROR, 0, 9999);
				
            RangeValidationRules<Int32>.Create(typeof(LedClassicFixture), "LampQuantity", I18NStringKey.LAMP_QUANTITY_DOMAIN_ERROR, 1, 999);


            // Many rules hang off LoadType, so changing the load type checks link load counts,
            // zone switch-leg limits, controller compatibility and emergency mode all at once.
            MaxNumOfLoadsPerLinkRule.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.ERROR_FIXTURE_MAX_ALLOWED_LOADS_PER_GWLINK_MSG);

            MaxNumberOfSwitchLegOnZone.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.FIXTURE_MAX_ALLOWED_SWITCH_LEGS_PER_ZONE_MSG);

            MaxAssignedZoneCountOnLink.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.ZONE_COUNT_ON_LINK_EXCEEDS_MSG);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.ERROR_LOAD_TYPE_INCOMPATIBLE_ISOLZONES_ASSIGNED);

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.SWITCH_LEG_SWITCH_LEG_CONTROLTYPE_MISMATCH_ERR_MSG);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.FIXTURE_ASSIGN_ZONECONTROLLEDMULTISWL_INVALID_ERROR_MSG);

            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.ERROR_LOAD_TYPE_INCOMPATIBLE_WITH_FULL_FADE_TO_BLACK);

            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.FIXTURE_CANNOT_BE_ASSIGNED_MSG);

            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.FIXTURE_LOADTYPE_VALIDATE);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.WIRINGMODELS_DONOT_MERGE);

            // This wattage rule takes no message key and is registered again below for every
            // property that feeds total wattage (ballast interface, fixture and lamp wattage, lamp
            // quantity, ballast info, voltage).
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "LoadType");
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.ERROR_SWITCHLEG_VALIDATE_POWER_AND_VOLTAGE);
			
            FixtureLoadTypeChangeIsCompatible.Create(typeof(LedClassicFixture), "LoadType", I18NStringKey.FIXTURE_LOADTYPE_CHANGE);

            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(LedClassicFixture), "Voltage", I18NStringKey.FIXTURE_VOLTAGE_CHANGE);

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "BallastInterface");

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "FixtureWattage");

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "LampWattage");

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "LampQuantity");

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "BallastInfo");

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), "Voltage");

            // The power and voltage check is repeated for each property that changes power or
            // voltage, not only LoadType.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedClassicFixture), "LampWattage", I18NStringKey.ERROR_SWITCHLEG_VALIDATE_POWER_AND_VOLTAGE);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedClassicFixture), "LampQuantity", I18NStringKey.ERROR_SWITCHLEG_VALIDATE_POWER_AND_VOLTAGE);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedClassicFixture), "FixtureWattage", I18NStringKey.ERROR_SWITCHLEG_VALIDATE_POWER_AND_VOLTAGE);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedClassicFixture), "Voltage", I18NStringKey.ERROR_SWITCHLEG_VALIDATE_POWER_AND_VOLTAGE);

            // These registrations name AssignItemCommand instead of a property, so they apply when
            // the fixture is assigned rather than when one of its values is edited.
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.SWL_ASSIGNED_WITH_INCOMPATIBLE_SWLDEVICE_RULEMSG);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.FIXTURE_ASSIGN_ZONECONTROLLEDMULTISWL_INVALID_ERROR_MSG);

            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignItemCommand), typeof(LedClassicFixture), I18NStringKey.ERROR_FIXTURE_MAX_ALLOWED_LOADS_PER_GWLINK_MSG);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.ERROR_SENSOR_COMPATIBLE_TO_DEVICE_MSG);

            LUTELICompatibleDeviceRule.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.ERROR_LUTELICOMPATIBLE_DEVICE_MSG);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.ERROR_DEVICE_VALIDATE_EMERGENCY_STATUS);

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedClassicFixture), typeof(AssignItemCommand));

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.ERROR_SWITCHLEG_VALIDATE_POWER_AND_VOLTAGE);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.ERROR_LOAD_TYPE_INCOMPATIBLE_ISOLZONES_ASSIGNED);

            ZoneCompatibleToRemoteMaestro.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.ERROR_REMOTE_MASTRO_INCOMPATIBLE_ZONE);

            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(LedClassicFixture), typeof(AssignItemCommand), I18NStringKey.FIXTURE_ASSIGNED_TO_FIXTURE_ASSIGNMENT_IS_INCOMPATIBLE);

        }

        /// <summary>
        /// Sets only ObjectType; FetchInternal fills every other value afterwards through DBFetch
        /// or InitializeFromDatabase.
        /// </summary>
        internal LedClassicFixture(ObjectType objectType)
        {
            ObjectType = objectType;
        }

        /// <summary>
        /// Reached only through Create; after the base constructor it applies the calculator's
        /// default solution, so a new fixture starts with a combination of options the calculator
        /// supplies.
        /// </summary>
        private LedClassicFixture(ObjectType objectType, String name, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            var solution = Singleton<LedClassicFixtureCalculator>.Instance.GetDefaultLedClassicFixtureSolution();

            InitalizeFromLedClassicFixtureSolution(solution);
        }

        /// <summary>
        /// Converts the base Voltage value to its integer ID and looks up the matching voltage
        /// option, whose Code goes into the model number.
        /// </summary>
        public LedClassicFixtureVoltages LedClassicFixtureVoltage
        {
            get
            {
                return LedClassicFixtureVoltages.FromID((int)this.Voltage);
            }
        }

        /// <summary>
        /// The private setter goes through SetProperty and so through SetPropertyInternal; within
        /// this class only InitalizeFromLedClassicFixtureSolution and
        /// CopySingleChildPropertyInternal assign it.
        /// </summary>
        [Exportable]
        public LedClassicFixtureChassisFinish ChassisFinish
        {
            get
            {
                return this.chassisFinish;
            }
            private set
            {
                SetProperty("ChassisFinish", value);
            }
        }

        [Exportable]
        public LedClassicFixtureShellFinish ShellFinish
        {
            get
            {
                return this.shellFinish;
            }
            private set
            {
                SetProperty("ShellFinish", value);
            }
        }

        /// <summary>
        /// Always NorthAmerica, so the region code in every model number is the same.
        /// </summary>
        public LedClassicFixtureRegions Region
        {
            get
            {
                return LedClassicFixtureRegions.NorthAmerica;
            }
        }

        /// <summary>
        /// The twelve placeholders are joined with no separators, one for each value in
        /// GetManufacturerModel's array, in the same order.
        /// </summary>
        [Exportable]
        public override String ManufacturerModel
        {
            get
            {
                return this.GetManufacturerModel("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}");
            }
        }

        /// <summary>
        /// Each {n} in modelFormat picks the nth array entry, from 0 for the family code to 11 for
        /// the shell finish code; a format such as "{0}-{1}" with family "A" and type "B" gives
        /// "A-B". The info record and both finishes are dereferenced, so they must be set before
        /// this is called.
        /// </summary>
        internal String GetManufacturerModel(String modelFormat)
        {
            var templateStr = modelFormat;
            var ModelValues = new object[]{
                this.LedClassicFixtureInfo.Family.Code,
                this.LedClassicFixtureInfo.FixtureType.Code,
                this.LedClassicFixtureInfo.LightOrientation.Code,
                this.LedClassicFixtureInfo.Length.Code,
                this.LedClassicFixtureInfo.NumberOfLamps.Code,
                this.LedClassicFixtureInfo.LampType.Code,
                this.LedClassicFixtureVoltage.Code,
                this.LedClassicFixtureInfo.Suspension.Code,
                this.LedClassicFixtureInfo.ControlOption.Code,
                this.Region.Code,
                this.ChassisFinish.Code,
                this.ShellFinish.Code
            };

            //-----------------------------------------------------
            // Creating the string formatting
            //-----------------------------------------------------
            return String.Format(templateStr, ModelValues);
        }

        /// <summary>
        /// Holds the chosen dimensions; ModelInfo, the model number and the option checks all read
        /// from it.
        /// </summary>
        [Exportable]
        public LedClassicFixtureInfo LedClassicFixtureInfo
        {
            get
            {
                return this.ledClassicFixtureInfo;
            }
            set
            {
                SetProperty("LedClassicFixtureInfo", value);
            }
        }

        public ModelInfo ModelInfo
        {
            get { return LedClassicFixtureInfo.ModelInfo; }
        }

        /// <summary>
        /// The delete check comes first, so a deleted id returns null even if the fixture is still
        /// cached. On a cache miss a bare instance is loaded by id when there is no reader,
        /// otherwise from the reader's current row. Cached and new instances alike pass through
        /// ValidateAndReturn.
        /// </summary>
        private static LedClassicFixture FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.LedClassicFixture, id))
            {
                return null;
            }

            var temp = Cache.GetCache().Get(ObjectType.LedClassicFixture, id);
            var ledClassicFixture = temp as LedClassicFixture;

            if (ledClassicFixture == null)
            {
                ledClassicFixture = new LedClassicFixture(ObjectType.LedClassicFixture);

                if (reader == null)
                {
                    ledClassicFixture.DBFetch(id);
                }
                else
                {
                    ledClassicFixture.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(ledClassicFixture);
        }

        /// <summary>
        /// Hides the base Create with the same signature and returns a fixture already set to the
        /// default solution.
        /// </summary>
        internal new static LedClassicFixture Create(ObjectType objectType, String name, ProjectDomainObjectBase belridorParent)
        {
            return new LedClassicFixture(objectType, name, belridorParent);
        }

        /// <summary>
        /// GetUInt32 returns a nullable value here, so reading Value throws
        /// InvalidOperationException when the column is null.
        /// </summary>
        public static uint GetLedClassicFixtureIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("LedClassicFixtureID").Value;
        }

        /// <summary>
        /// For row-by-row reading: a cached fixture is reused, otherwise the new one is filled from
        /// this same row without another query.
        /// </summary>
        internal static LedClassicFixture CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            var ledClassicFixtureID = GetLedClassicFixtureIdFromReader(reader);

            return FetchInternal(ledClassicFixtureID, reader);
        }

        /// <summary>
        /// Hides the base Fetch; passing no reader makes FetchInternal load by id.
        /// </summary>
        public new static Fixture Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// PreValidate runs for every property name, including those passed on to the base class.
        /// For this class's three properties a new value is stored and announced only when it
        /// differs, and the previous value is returned whether or not anything changed.
        /// </summary>
        public override Object SetPropertyInternal(String propertyName, Object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "LedClassicFixtureInfo":
                    {
                        Object oldValue = LedClassicFixtureInfo;

                        if (LedClassicFixtureInfo != propertyValue)
                        {
                            this.ledClassicFixtureInfo = (LedClassicFixtureInfo)propertyValue;

                            RaisePropertyChangeAndMarkDirty("LedClassicFixtureInfo");
                        }

                        return oldValue;
                    }
                case "ChassisFinish":
                    {
                        Object oldValue = this.ChassisFinish;

                        if (ChassisFinish != propertyValue)
                        {
                            this.chassisFinish = (LedClassicFixtureChassisFinish)propertyValue;

                            RaisePropertyChangeAndMarkDirty("ChassisFinish");
                        }

                        return oldValue;
                    }
                case "ShellFinish":
                    {
                        Object oldValue = ShellFinish;

                        if (ShellFinish != propertyValue)
                        {
                            this.shellFinish = (LedClassicFixtureShellFinish)propertyValue;

                            RaisePropertyChangeAndMarkDirty("ShellFinish");
                        }

                        return oldValue;
                    }
            }

            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// The base class reads the common columns first. Events stay suppressed while the fields
        /// are set, so loading raises no change notifications. The info stays unset when its ID
        /// column is null, but both finish columns must be non-null.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);

            SuppressEvent = true;

            if (reader.GetUInt32("LedClassicFixtureInfoID").HasValue)
                this.ledClassicFixtureInfo = LedClassicFixtureInfo.Fetch(reader.GetNotNullUInt32("LedClassicFixtureInfoID"));


            this.chassisFinish = LedClassicFixtureChassisFinish.FromID(reader.GetNotNullInt32("ChassisFinishID"));


            this.shellFinish = LedClassicFixtureShellFinish.FromID(reader.GetNotNullInt32("ShellFinishID"));


            MarkOld();

            SuppressEvent = false;

            // The fixture is added to the cache only after it is fully loaded, so FetchInternal
            // never hands out a half-filled object.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Each of this class's keys is removed once read, so the base class sees only the keys
        /// that remain. A missing lookup keeps the previous value and sets the result to false, but
        /// reading goes on; for example, a ChassisFinish entry with no matching finish leaves
        /// chassisFinish unchanged. An empty info entry is skipped and is not a failure. The
        /// fixture is cached whatever the result.
        /// </summary>
        internal override bool InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            var csvVersion = true;

            if (propertiesMap.ContainsKey("LedClassicFixtureInfo"))
            {
                if (propertiesMap["LedClassicFixtureInfo"] != string.Empty)
                {
                    var ledClassicFixtureInfo = LedClassicFixtureInfo.Fetch(Convert.ToUInt32(propertiesMap["LedClassicFixtureInfo"]));
                    if (ledClassicFixtureInfo == null)
                    {
                        csvVersion = false;
                    }
                    else
                    {
                        this.ledClassicFixtureInfo = ledClassicFixtureInfo;
                    }
                }

                propertiesMap.Remove("LedClassicFixtureInfo");
            }

            if (propertiesMap.ContainsKey("ChassisFinish"))
            {
                var chassisFinish = LedClassicFixtureChassisFinish.FromID(Convert.ToInt32(propertiesMap["ChassisFinish"]));
                if (chassisFinish == null)
                {
                    csvVersion = false;
                }
                else
                {
                    this.chassisFinish = chassisFinish;
                }

                propertiesMap.Remove("ChassisFinish");
            }

            if (propertiesMap.ContainsKey("ShellFinish"))
            {
                var shellFinish = LedClassicFixtureShellFinish.FromID(Convert.ToInt32(propertiesMap["ShellFinish"]));
                if (shellFinish == null)
                {
                    csvVersion = false;
                }
                else
                {
                    this.shellFinish = shellFinish;
                }

                propertiesMap.Remove("ShellFinish");
            }

            if (!base.InitializeFromCSVFile(propertiesMap))
            {
                csvVersion = false;
            }

            Cache.GetCache().Add(this);

            return csvVersion;
        }

        /// <summary>
        /// Reads the named property by reflection on the runtime type and turns the info and finish
        /// objects into their numeric IDs, the same form the CSV loader reads back. Getter
        /// exceptions arrive wrapped in TargetInvocationException; an
        /// InvalidLoadTypePropertyException yields null, and anything else is rethrown with its
        /// stack intact.
        /// </summary>
        internal override object GetFixturePropertyValue(PropertyInfo[] propertyInfos, int propertyIndex)
        {
            object obj = null;

            try
            {
                obj = this.GetType().GetProperty(propertyInfos[propertyIndex].Name).GetValue(this, null);

                if (obj != null)
                {
                    Type fieldType = propertyInfos[propertyIndex].PropertyType;

                    if (fieldType == typeof(LedClassicFixtureInfo))
                    {
                        obj = ((LedClassicFixtureInfo)obj).Id;
                    }
                    else if (fieldType == typeof(LedClassicFixtureChassisFinish))
                    {
                        obj = ((LedClassicFixtureChassisFinish)obj).ID;
                    }
                    else if (fieldType == typeof(LedClassicFixtureShellFinish))
                    {
                        obj = ((LedClassicFixtureShellFinish)obj).ID;
                    }
                }
            }
            catch (TargetInvocationException e)
            {
                if (!(e.InnerException is InvalidLoadTypePropertyException))
                {
                    throw;
                }
            }

            return obj;
        }

        /// <summary>
        /// Assigning through the setters runs SetPropertyInternal and its rules on the target. This
        /// class's properties are copied before the base class copies its own.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            LedClassicFixture fixture = (LedClassicFixture)target;
            fixture.LedClassicFixtureInfo = this.LedClassicFixtureInfo;
            fixture.ChassisFinish = this.ChassisFinish;
            fixture.ShellFinish = this.ShellFinish;

            base.CopySingleChildPropertyInternal(target);
        }

        /// <summary>
        /// Writes the placeholder columns of the other fixture kinds first, then this class's IDs
        /// twice, under the plain and the _Processor names. ledClassicFixtureInfo and both finishes
        /// are dereferenced, so they must be set.
        /// </summary>
        protected override void WriteCustomFixtureSpecificProperties(IWriter writer)
        {
            LedFixture.WriteNullProperties(writer);
            BelridorFixture.WriteNullProperties(writer);
            EcosystemEmbeddedFixture.WriteNullProperties(writer);
            LSIFixture.WriteNullProperties(writer);
            writer.Write("LedClassicFixtureInfoID", this.ledClassicFixtureInfo.Id);


            writer.Write("ChassisFinishID", (Int32?)this.ChassisFinish.ID);


            writer.Write("ShellFinishID", (Int32?)this.ShellFinish.ID);


            writer.Write("LedClassicFixtureInfoID_Processor", this.ledClassicFixtureInfo.Id);


            writer.Write("ChassisFinishID_Processor", (Int32?)this.ChassisFinish.ID);


            writer.Write("ShellFinishID_Processor", (Int32?)this.ShellFinish.ID);

        }

        /// <summary>
        /// Writes zero into this class's three ID columns, the same kind of placeholder that the
        /// other fixture kinds' WriteNullProperties calls write above.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("LedClassicFixtureInfoID", 0u);

            writer.Write("ChassisFinishID", 0u);

            writer.Write("ShellFinishID", 0u);

        }

        //Get All Possible Dimension Values, including those that are not allowed
        public Dictionary<LedClassicFixtureDimension, bool> GetAllPossibleDimensionValues(LedClassicFixtureDimensionType dimensionType)
        {
            // Chassis and shell options are checked against the info's colour combinations paired
            // with the other current finish. Voltages are checked against the calculator's list
            // for the info's SupportVoltageTypeListId, and any other dimension asks the
            // calculator's IsAllowed. For example, with combinations (chassis 1, shell 2) and
            // (chassis 3, shell 2) and shell 2 current, chassis 1 and 3 map to true and all other
            // chassis options to false. ToDictionary throws if an option appears twice.
            var dimensionsAllowed = new Dictionary<LedClassicFixtureDimension, bool>(); //The bool is true, when the dimension is allowed for the given fixture type.
            switch (dimensionType)
            {
                case LedClassicFixtureDimensionType.ChassisFinish:
                    var supportedChassisIds = this.LedClassicFixtureInfo.ColorCombinationList
                        .Where(combination => combination.ShellFinishId == this.shellFinish.ID)
                        .Select(combination => combination.ChassisFinishId);
                    dimensionsAllowed = GetAvailableOptions(dimensionType).ToDictionary(
                        dimension => dimension, 
                        dimension => supportedChassisIds.Contains(dimension.ID));
                    break;
                case LedClassicFixtureDimensionType.ShellFinish:
                    var supportedShellFinishIds = this.LedClassicFixtureInfo.ColorCombinationList
                        .Where(combination => combination.ChassisFinishId == this.chassisFinish.ID)
                        .Select(combination => combination.ShellFinishId);
                    dimensionsAllowed = GetAvailableOptions(dimensionType).ToDictionary(
                        dimension => dimension,
                        dimension => supportedShellFinishIds.Contains(dimension.ID));
                    break;
                case LedClassicFixtureDimensionType.Voltage:
                    // The Voltage case casts each option's ID to VoltageTypes, so the option IDs
                    // and that enum must line up.
                    var supportedVoltages = Singleton<LedClassicFixtureCalculator>.Instance.ProjectBaseVoltageTypeList[this.LedClassicFixtureInfo.SupportVoltageTypeListId];
                    dimensionsAllowed = GetAvailableOptions(dimensionType).ToDictionary(
                        dimension => dimension,
                        dimension => supportedVoltages.Contains((Belridor.Gulliver.Infrastructure.DomainObjectFramework.VoltageTypes)dimension.ID));
                    break;
                default:
                    dimensionsAllowed = GetAvailableOptions(dimensionType).ToDictionary(
                        dimension => dimension,
                        dimension => Singleton<LedClassicFixtureCalculator>.Instance.IsAllowed(dimension, this));
                    break;
            }
            return dimensionsAllowed;
        }

        //Get Available Dimension Options
        public static LedClassicFixtureDimension[] GetAvailableOptions(LedClassicFixtureDimensionType dimensionType)
        {
            return LedClassicFixtureDimensionValues.GetAvailableOptions(dimensionType);
        }

        //This method will try to pick a dimension, which is matching to the changing dimension.
        //The picked dimension may not be the first matching one in the dimension list. 
        public void SetMatchingValues(LedClassicFixtureDimension changingDimension)
        {
            LedClassicFixtureSolution solution = Singleton<LedClassicFixtureCalculator>.Instance.GetMatchingLedClassicFixtureSolution(changingDimension, this);
            InitalizeFromLedClassicFixtureSolution(solution);
        }

        /// <summary>
        /// Follows the same flow as SetMatchingValues, but uses the calculator's cloned solution
        /// for the changing dimension.
        /// </summary>
        public void SetClonedValues(LedClassicFixtureDimension changingDimension)
        {
            LedClassicFixtureSolution solution = Singleton<LedClassicFixtureCalculator>.Instance.GetClonedLedClassicFixtureSolution(changingDimension, this);
            InitalizeFromLedClassicFixtureSolution(solution);
        }

        /// <summary>
        /// Applies a solution built elsewhere, using the same ordered steps as the other setters.
        /// </summary>
        public void SetSolution(LedClassicFixtureSolution solution)
        {
            InitalizeFromLedClassicFixtureSolution(solution);
        }

        /// <summary>
        /// Asks the calculator which dimensions would also have to change, without modifying the
        /// fixture, so a caller can see the effect before applying it.
        /// </summary>
        public ReadOnlyCollection<LedClassicFixtureDimension> GetListOfPropertiesNeedToBeChanged(LedClassicFixtureDimension changingDimensionValue)
        {
            return Singleton<LedClassicFixtureCalculator>.Instance.GetListOfPropertiesNeedToBeChanged(changingDimensionValue, this);
        }

        /// <summary>
        /// Each assignment goes through a setter, so its registered rules run one step at a time
        /// against values already set in the earlier steps.
        /// </summary>
        private void InitalizeFromLedClassicFixtureSolution(LedClassicFixtureSolution solution)
        {
            //optional properties: LampQuantity, LampWattage, ChassisFinish, ShellFinish.
            //Those properties are incompatible with Preset loads.
            //
            //OnChanging FixtureLoadType, all the Dimension List will be updated immediately except Shell and Chassis.
            //And the selected Shell and Chassis may not be compatible with updated FixtureLoadType,
            //so in order to make sure the solution is valid, LoadType needs to be set first.
            LoadType = solution.LedClassicFixtureInfo.ControlOption.LoadType;

            // This check runs after LoadType has been assigned, so it reflects the solution's load
            // type; for other property types the lamp quantity and wattage are left unchanged.
            if (this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.AdvancedProperties)
            {
                //OnChanging LampType, all the Dimension List will be updated immediately.
                //And the selected LampQuantity and LampWattage may not be compatible with updated LampType,
                //so in order to make sure the solution is valid, LampType needs to be set before LampQuantity and LampWattage. 
                LampQuantity = solution.LedClassicFixtureInfo.NumberOfLamps.LampQuantity;
                LampWattage = solution.LedClassicFixtureInfo.LampType.LampWattage;
            }

            //OnChanging Voltage, all the Dimension List will be updated immediately.
            //And the selected ColorCombination may not be compatible with updated Voltage,
            //so in order to make sure the solution is valid, Voltage needs to be set before ChassisFinish and ShellFinish.
            this.Voltage = solution.VoltageType;

            //OnChanging ChassisFinish, all the Dimension List except ShellFinish will be updated immediately.
            //And the selected ShellFinish may not be compatible with updated ChassisFinish,
            //so in order to make sure the solution is valid, ChassisFinish needs to be set before ShellFinish.
            ChassisFinish = LedClassicFixtureChassisFinish.FromID(solution.ColorCombination.ChassisFinishId);
            ShellFinish = LedClassicFixtureShellFinish.FromID(solution.ColorCombination.ShellFinishId);

            // The info record is assigned after voltage and both finishes.
            this.LedClassicFixtureInfo = solution.LedClassicFixtureInfo;

            // ManufacturerModel has no setter and is built from all the values above, so one
            // change notification is raised after they are all in place.
            this.RaisePropertyChange();
        }

        /// <summary>
        /// Marks the fixture dirty and announces a change only for ManufacturerModel.
        /// </summary>
        private void RaisePropertyChange()
        {
            RaisePropertyChangeAndMarkDirty("ManufacturerModel");
        }
    }
}
