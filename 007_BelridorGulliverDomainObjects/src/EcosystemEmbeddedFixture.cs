/*
 * Models one kind of embedded LED fixture as a set of dimensions (family, fixture type, size,
 * wattage, lumen output, colour temperature, default controls, options, mounting type and load
 * type) and keeps them compatible with each other. Public setters pass through SetProperty into
 * SetPropertyInternal, which pre-validates the value, stores it, and then runs a
 * dependent-dimension pass. That pass may switch the family or rewrite other dimensions through
 * UpdateDimension. ManufacturerModel is rebuilt from all dimensions on every read, so each change
 * also signals that it changed. Instances come from the private constructor with project-based
 * defaults, or from FetchInternal, which checks the delete list and the shared Cache before
 * loading a row. Database and CSV loads add the object to that Cache, and the static constructor
 * registers the business rules once for the type.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is a Cree ecosystem embedded fixture object.
    /// </summary>
    public class EcosystemEmbeddedFixture : Fixture
    {
        /// <summary>
        /// The FixtureProductCode for Cree.
        /// </summary>
        private const string FixtureProductCode = "CR";

        /// <summary>
        /// Backing field for LumenOutput. Unlike size, options, controls and mounting, which live
        /// in inherited members, lumen output and colour temperature are stored on this class and
        /// written to their own columns.
        /// </summary>
        private LumenOutputType lumenOutput;

        /// <summary>
        /// Backing field for ColorTemperature. It is assigned directly by the constructor, database
        /// load, CSV import and UpdateDimension, so none of those paths run the SetProperty rules.
        /// </summary>
        private ColorTemperatureType colorTemperature;

        // static constructor
        static EcosystemEmbeddedFixture()
        {
            // Business rules for EcosystemEmbeddedFixture
            MaxNumOfLoadsPerLinkRule.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_CannotSwitchLoadTypeIfMultipleLoadsPresent);
            // Each Create call registers a rule against this type and one property name, so the
            // rule runs whenever that property is set. Where a rule class is registered several
            // times below, it is checked on a change to any of the listed properties.
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(EcosystemEmbeddedFixture), "Name", I18NStringKey.Error_FixtureNameOrFixtureGroupNameMustBeUnique);
            // The pattern accepts zero to 15 characters, so a 16-character name fails with the
            // name-too-long error.
            StringValidationRules.Create(typeof(EcosystemEmbeddedFixture), "Name", I18NStringKey.Error_ObjectNameTooLong, "^.{0,15}$");
            // From here on, most rules are keyed on "LoadType", so a change of load type triggers
            // the whole set of controller, zoning and emergency compatibility checks.
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_LoadTypeIsNotCompatibleWithController);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_LoadTypeIsIncompatibleWithControllerAsAtLeastOneMultiSWLZoneAlsoExist);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_NotValidLoadTypeSelectionForEmergencyFixture);
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_SwitchLegWithDALIEmergencyDriverCannotBeZoned);
            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_FixtureNotCompatible);
            // This rule is created without an error key and is registered for every property that
            // feeds the switch-leg total wattage: load type, fixture wattage, lamp wattage, lamp
            // quantity and voltage.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(EcosystemEmbeddedFixture), "LoadType");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(EcosystemEmbeddedFixture), "FixtureWattage");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(EcosystemEmbeddedFixture), "LampWattage");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(EcosystemEmbeddedFixture), "LampQuantity");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(EcosystemEmbeddedFixture), "Voltage");
            // Keyed on lamp, wattage and dimming properties as well as load type, so editing any
            // of these is checked against the same error key.
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_LoadTypesWithHLSwitchsCannotBeAppliedToEcoLoop);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(EcosystemEmbeddedFixture), "LampWattage", I18NStringKey.Error_LoadTypesWithHLSwitchsCannotBeAppliedToEcoLoop);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(EcosystemEmbeddedFixture), "LampQuantity", I18NStringKey.Error_LoadTypesWithHLSwitchsCannotBeAppliedToEcoLoop);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(EcosystemEmbeddedFixture), "DimmingRange", I18NStringKey.Error_LoadTypesWithHLSwitchsCannotBeAppliedToEcoLoop);
            CannotModifyFixtureInterfaceOnEcoLoop.Create(typeof(EcosystemEmbeddedFixture), "FixtureLampType", I18NStringKey.Error_LoadTypesWithHLSwitchsCannotBeAppliedToEcoLoop);

            // Power and voltage compatibility is re-checked for every input that changes the power
            // drawn: lamp wattage, lamp quantity, fixture wattage, voltage and load type.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), "LampWattage", I18NStringKey.Error_VoltagePowerandSwitchLegControllerPowerAreIncompatible);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), "LampQuantity", I18NStringKey.Error_VoltagePowerandSwitchLegControllerPowerAreIncompatible);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), "FixtureWattage", I18NStringKey.Error_VoltagePowerandSwitchLegControllerPowerAreIncompatible);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), "Voltage", I18NStringKey.Error_VoltagePowerandSwitchLegControllerPowerAreIncompatible);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_VoltagePowerandSwitchLegControllerPowerAreIncompatible);
            // Notes may hold up to 512 characters.
            StringValidationRules.Create(typeof(EcosystemEmbeddedFixture), "Notes", I18NStringKey.Error_NotesMustBeLessThan512Characters, "^.{0,512}$");
            // Description string validation rules
            StringValidationRules.Create(typeof(EcosystemEmbeddedFixture), "FixtureDescription", I18NStringKey.Error_FixtureDescriptionMustBeLessThan100Characters, "^.{0,100}$");
            // Allows only word characters, punctuation, whitespace and symbol categories across
            // the whole description. An empty description also passes, because of the *
            // quantifier.
            StringValidationRules.Create(typeof(EcosystemEmbeddedFixture), "FixtureDescription", I18NStringKey.Error_FixtureDescriptionCanOnlyContainValidCharacters, "^[\\w\\p{P}\\s\\p{S}]*$");
            // The three alternatives accept text that starts and ends with a non-space, a single
            // non-space character, or the empty string. For example "A" and "A B" pass, but " A"
            // and "A " fail.
            StringValidationRules.Create(typeof(EcosystemEmbeddedFixture), "FixtureDescription", I18NStringKey.Error_FixtureDescriptionCannotBeginOrEndWithSpace, "^\\S.*\\S$|^\\S$|^$");

            // HLSwitch Specific Rules
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_OperatingConditionForFlourescentFixtureIsNotSupportedForZone);
            // The same wattage-limit rule is attached to every property that changes the fixture's
            // wattage or load, so any of them can raise the zone operating-condition error.
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(EcosystemEmbeddedFixture), "FixtureWattage", I18NStringKey.Error_OperatingConditionForFlourescentFixtureIsNotSupportedForZone);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(EcosystemEmbeddedFixture), "LampWattage", I18NStringKey.Error_OperatingConditionForFlourescentFixtureIsNotSupportedForZone);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(EcosystemEmbeddedFixture), "LampQuantity", I18NStringKey.Error_OperatingConditionForFlourescentFixtureIsNotSupportedForZone);
            MaxFixtureWattageRuleForFixtureWithBallastInterface.Create(typeof(EcosystemEmbeddedFixture), "Voltage", I18NStringKey.Error_OperatingConditionForFlourescentFixtureIsNotSupportedForZone);

            // LUTELI Specific Rules
            LUTELICompatibleDeviceRule.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_DeviceSelectedCannotBeAppliedToZone);


            // Add List of rules needed as part of assignment

            IsSensorCompatibleToNonEcoDevice.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_SensorsAssignedToDeviceAreIncompatible);
            // This group is keyed on "LoadType" and checks an existing assignment when the load
            // type of an already assigned fixture changes.
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_LoadTypeChangeNotAllowedAsLoadsHaveDifferentEmergencyStatus);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_ZoneHasSwitchLegsWithNotCompatibleLoadTypes);
            FixtureLoadTypeChangeIsCompatible.Create(typeof(EcosystemEmbeddedFixture), "LoadType", I18NStringKey.Error_LoadTypeIsNotApplicableForAssignedDevice);
            // These registrations are keyed on the AssignItemCommand type instead of a property
            // name, so the same rule classes also run when the fixture is assigned to a device or
            // controller.
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_SwitchLegIsNotCompatibleWithController);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_LoadTypeIsIncompatibleWithControllerAsAtLeastOneMultiSWLZoneAlsoExist);

            // Required common with drag and drop or assign functionality
            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignItemCommand), typeof(EcosystemEmbeddedFixture), I18NStringKey.Error_CannotSwitchLoadTypeIfMultipleLoadsPresent);
            // Keyed on the AssignItemCommand type rather than a property, so the
            // loads-per-link limit is checked when the fixture is assigned.
            IsSensorCompatibleToNonEcoDevice.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_SensorsAssignedToDeviceAreIncompatible);
            LUTELICompatibleDeviceRule.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_DeviceSelectedCannotBeAppliedToZone);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_LoadTypeChangeNotAllowedAsLoadsHaveDifferentEmergencyStatus);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand));
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_VoltagePowerandSwitchLegControllerPowerAreIncompatible);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_ZoneHasSwitchLegsWithNotCompatibleLoadTypes);
            // These two rules are registered only for the assign command, not for any property
            // change.
            ZoneCompatibleToRemoteMaestro.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_CannotAddZoneAsTheRemoteMaestroDoesNotSupportIntelliQ);
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(EcosystemEmbeddedFixture), typeof(AssignItemCommand), I18NStringKey.Error_FixtureIsNotApplicableForAssignedDevice);
        }

        #region Constructors

        /// <summary>
        /// Factory constructor for getting the fixture back.
        /// </summary>
        /// <param name="objectType">The object type</param>
        internal EcosystemEmbeddedFixture(ObjectType objectType)
        {
            // Initialized in constructor chain
            ObjectType = objectType;
        }

        /// <summary>
        /// Creates a new fixture based on the attributes provided
        /// </summary>
        private EcosystemEmbeddedFixture(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            // Starts from the first FixtureInfo entry of the constructor's family. If the list has
            // no such entry, fixtureInfo is null, and the Family, FixtureType and ModelInfo
            // getters, which read FixtureInfo, depend on it.
            fixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Family == FixtureFamily.Cree);

            // FixtureSize holds the size ID, not the size object. The Size property converts it
            // back with FromID.
            FixtureSize = InfoObjects.ModelInfo.FixtureSize.OneXFourFeetSize.ID;
            // Lumen output and colour temperature are set on their fields, not through the
            // properties. The defaults therefore skip PreValidate, the dependent-dimension pass
            // and change notification.
            lumenOutput = LumenOutputType.TwoThousandTwoHundredLumen;
            colorTemperature = ColorTemperatureType.ThreeThousandKelvin;
            FixtureOptions = FixtureOptions.None;
            FixtureDefaultControls = FixtureDefaultControls.EnabledToFivePercent;
            FixtureMountingType = FixtureMountingType.Recessed;
            // LampWattage stores the ID of a FixtureWattageType converted to uint. The Wattage
            // property reads it back through FromID, so this field must always hold a valid
            // wattage-type ID.
            LampWattage = Convert.ToUInt32(FixtureWattageType.TwentyTwoWattage.ID);
            LoadType = LoadType.EcosystemEmbeddedFixture;
            // The default voltage comes from the current project. If its most common location
            // voltage is not in the compatible list, the project's alternate voltage is used
            // instead.
            Project project = Project.Fetch();
            if (!project.CompatibleVoltagesForBelridorAndCreeFixtures.Contains(project.SelectedLocationMostCommonVoltage))
            {
                // This branch assigns the voltage field, while the other branch assigns through
                // the Voltage property.
                voltage = project.AlternateVoltage;
            }
            else
            {
                Voltage = project.SelectedLocationMostCommonVoltage;
            }
        }

        #endregion Constructors

        #region Fetch and persistence methods

        /// <summary>
        /// Fetches the cree fixture with the given Id.
        /// </summary>
        /// <param name="id">doamin object Id of the fixture to be fetched</param>
        /// <param name="reader">reader to fetch a fixture</param>
        /// <returns>fetected fixture</returns>
        private static EcosystemEmbeddedFixture FetchInternal(uint id, IBelridorDataReader reader)
        {
            // first see if we are suppose to delete this
            if (DeleteManager.IsContained(ObjectType.EcosystemEmbeddedFixture, id))
            {
                // An object queued for deletion is reported as not found, even if it is still
                // cached or in the database.
                return null;
            }

            // see if we have a fixture in the cache
            EcosystemEmbeddedFixture fixture = Cache.GetCache().Get(ObjectType.EcosystemEmbeddedFixture, id) as EcosystemEmbeddedFixture;
            // A cache hit is returned as is, and the reader is then ignored. The instance is only
            // built and loaded when the cache has no object for this ID.
            if (fixture == null)
            {
                // fetch the fixture from database
                fixture = new EcosystemEmbeddedFixture(ObjectType.EcosystemEmbeddedFixture);
                if (reader == null)
                {
                    // With no reader, the row is fetched by ID. With a reader, the current row of
                    // that reader is used directly, which avoids a second query.
                    fixture.DBFetch(id);
                }
                else
                {
                    fixture.InitializeFromDatabase(reader);
                }
            }

            // return the valid value
            return ValidateAndReturn(fixture);
        }

        /// <summary>
        /// Factory for a brand-new fixture. It runs the private constructor, which applies the
        /// default dimensions and picks a voltage from the current project.
        /// </summary>
        internal static EcosystemEmbeddedFixture Create(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
        {
            return new EcosystemEmbeddedFixture(objectType, name,belridorParent);
        }

        public static uint GetEcosystemEmbeddedFixtureIdFromReader(IBelridorDataReader reader)
        {
            // Reads the nullable FixtureID column. Value throws InvalidOperationException if the
            // column is null.
            return reader.GetUInt32("FixtureID").Value;
        }

        /// <summary>
        /// Creates an EcosystemEmbeddedFixture from a given reader if not in cache else returns the object from cache
        /// </summary>
        /// <param name="reader">IBelridorDataReader from the DB</param>
        /// <returns>EcosystemEmbeddedFixture ,if already not created.</returns>
        internal static EcosystemEmbeddedFixture CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The ID is read from the same reader that is then passed on. On a cache miss, that
            // row initialises the new object, and on a hit the row is ignored.
            return FetchInternal(EcosystemEmbeddedFixture.GetEcosystemEmbeddedFixtureIdFromReader(reader), reader);
        }


        /// <summary>
        /// Fetches the cree fixture with the given Id.
        /// </summary>
        /// <param name="id">Id of the fixture to be fetched</param>
        /// <returns>fetected fixture</returns>
        new public static Fixture Fetch(uint id)
        {
            // Hides the base Fetch for this type. Passing a null reader makes FetchInternal load
            // the row by ID. The result is null when the object is queued for deletion.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Internal mthod to initialize a cree fixture from DB
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The base load runs first, so inherited columns such as the size, options and wattage
            // members are set before the type-specific fields.
            base.InitializeFromDatabase(reader);
            // Events stay suppressed while the fields are assigned, and are turned back on only
            // after MarkOld. Loading a row therefore raises no property-change notifications.
            SuppressEvent = true;
            // GetNotNullUInt32 and GetNotNullInt32 are used for all three columns, so this load
            // expects them to hold values.
            fixtureInfo = FixtureInfo.Fetch(reader.GetNotNullUInt32("FixtureInfoID"));
            lumenOutput = LumenOutputType.FromID(reader.GetNotNullInt32("LumenOutputID"));
            colorTemperature = ColorTemperatureType.FromID(reader.GetNotNullInt32("ColorTemperatureID"));
            MarkOld();
            SuppressEvent = false;
            // The loaded object joins the shared Cache, so later FetchInternal calls for the same
            // ID return this instance instead of reading the row again.
            Cache.GetCache().Add(this);
        }
        #endregion Fetch and persistence methods

        #region properties

        /// <summary>
        /// Overrode this for the Exportable Property.
        /// </summary>
        [Exportable]
        public sealed override ObjectType ObjectType
        {
            // Overridden only so the property can carry the Exportable attribute. Behaviour is
            // passed straight to the base.
            get { return base.ObjectType; }
            protected set { base.ObjectType = value; }
        }

        /// <summary>
        /// This is a synonym for the Model in the ModelInfo.
        /// Intended for user editing of model.
        /// </summary>
        public FixtureWattageType Wattage
        {
            // Converts the stored LampWattage ID back into its FixtureWattageType. An ID with no
            // matching type gives whatever FromID returns for an unknown ID.
            get { return FixtureWattageType.FromID(Convert.ToInt32(LampWattage)); }
            set { SetProperty("Wattage", value); }
        }

        /// <summary>
        /// Gets or sets the size of this fixture
        /// </summary>
        public FixtureSize Size
        {
            // Size is derived from the FixtureSize ID on every read, so UpdateDimension only has
            // to change that ID for Size to change.
            get { return InfoObjects.ModelInfo.FixtureSize.FromID(FixtureSize); }
            set { SetProperty("Size", value); }
        }

        /// <summary>
        /// Gets or sets the lumen output of this fixture
        /// </summary>
        [Exportable]
        public LumenOutputType LumenOutput
        {
            // Reads the field directly. Writes go through SetProperty, which ends in the
            // "LumenOutput" case of SetPropertyInternal.
            get { return lumenOutput; }
            set { SetProperty("LumenOutput", value); }
        }

        /// <summary>
        /// Gets or sets the color temperature of this fixture
        /// </summary>
        [Exportable]
        public ColorTemperatureType ColorTemperature
        {
            get { return colorTemperature; }
            set { SetProperty("ColorTemperature", value); }
        }

        /// <summary>
        /// Gets or sets the default controls
        /// </summary>
        [Exportable]
        public FixtureDefaultControls DefaultControls
        {
            // The public DefaultControls, Options and MountingType properties wrap inherited
            // members, so that their writes pass through this class's SetPropertyInternal cases.
            get { return FixtureDefaultControls; }
            set { SetProperty("DefaultControls", value); }
        }

        /// <summary>
        /// Gets or sets the Fixture Options
        /// </summary>
        [Exportable]
        public FixtureOptions Options
        {
            get { return FixtureOptions; }
            set { SetProperty("Options", value); }
        }

        /// <summary>
        /// Gets or sets the mounting type
        /// </summary>
        [Exportable]
        public FixtureMountingType MountingType
        {
            get { return FixtureMountingType; }
            set { SetProperty("MountingType", value); }
        }

        /// <summary>
        /// Gets the model info
        /// </summary>
        public InfoObjects.ModelInfo.ModelInfo ModelInfo
        {
            get
            {
                // Taken from the FixtureInfo currently selected. Changing the family or fixture
                // type through UpdateFixtureInfo therefore also changes the model info returned
                // here.
                return FixtureInfo.ModelInfo;
            }
        }

        /// <summary>
        /// Gets the manufacturer model for this fixture
        /// </summary>
        [Exportable]
        public override string ManufacturerModel
        {
            // Rebuilt on every read from the current dimensions. Nothing is cached, which is why
            // setters only need to raise a change for "ManufacturerModel".
            get { return GetManufacturerModel(); }
        }

        /// <summary>
        /// The family is not stored on its own field. It is read from FixtureInfo, and setting it
        /// can replace FixtureInfo through UpdateFamilyAndDependantDimensions.
        /// </summary>
        public FixtureFamily Family
        {
            get
            {
                // Family is used in the dependent-dimension checks and in the dimension
                // dictionary, so it reads FixtureInfo each time instead of keeping a copy.
                return FixtureInfo.Family;
            }
            set
            {
                SetProperty("Family", value);
            }
        }

        /// <summary>
        /// Like Family, the fixture type is read from FixtureInfo, and setting it replaces
        /// FixtureInfo through UpdateFixtureInfo.
        /// </summary>
        public FixtureType FixtureType
        {
            get
            {
                return FixtureInfo.FixtureType;
            }
            set
            {
                SetProperty("FixtureType", value);
            }
        }

        #endregion properties

        #region SetProperty over riding

        /// <summary>
        /// SetPropertyInternal
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // oldValue to return
            object oldValue = null;

            // Rules registered in the static constructor for this property name are checked
            // against the proposed value before any field is touched.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            // Each case saves the current value as oldValue, and changes state only when the new
            // value is not the same. It then stores the value, runs the dependent-dimension pass
            // and signals ManufacturerModel. The returned oldValue goes back to the caller of
            // SetProperty.
            switch (propertyName)
            {
                case "Size":
                    // oldValue is captured before the change, so the caller gets the previous size
                    // even after a dependent update rewrites other dimensions.
                    oldValue = this.Size;
                    // only update the FixtureSize if new value is different
                    if (Size != propertyValue)
                    {
                        //Modify fixture size 
                        FixtureSize fixtureSize = (FixtureSize)propertyValue;
                        // The ID is stored before UpdateDependantDimensions runs, so the current
                        // dimensions already include the new size when the dependent-dimension
                        // pass reads them.
                        this.FixtureSize = fixtureSize.ID;
                        //Update depedent attributes as per the change required.
                        this.UpdateDependantDimensions(fixtureSize);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "DefaultControls":
                    oldValue = this.DefaultControls;
                    // only update the FixtureDefaultControls if new value is different
                    if (DefaultControls != propertyValue)
                    {
                        FixtureDefaultControls = (FixtureDefaultControls)propertyValue;
                        // DefaultControls raises its own change before the dependent pass. Any
                        // dimensions rewritten by that pass then raise their own notifications
                        // from UpdateDimension.
                        RaisePropertyChangeAndMarkDirty("DefaultControls");
                        this.UpdateDependantDimensions((FixtureDefaultControls)propertyValue);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "MountingType":
                    oldValue = this.MountingType;
                    // only update the FixtureMountingType if new value is different
                    if (MountingType != propertyValue)
                    {
                        // The new mounting type is stored before the dependent pass, so Matches
                        // and GetFixtureDimensions already report it as current.
                        FixtureMountingType = (FixtureMountingType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MountingType");
                        UpdateDependantDimensions((FixtureMountingType)propertyValue);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "Options":
                    oldValue = this.Options;
                    // only update the FixtureOptions if new value is different
                    if (Options != propertyValue)
                    {
                        // The Options case stores the value and runs the dependent pass, and
                        // raises ManufacturerModel afterwards.
                        this.FixtureOptions = (FixtureOptions)propertyValue;
                        UpdateDependantDimensions((FixtureOptions)propertyValue);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "Wattage":
                    oldValue = this.Wattage;
                    // only update the LampWattage if new value is different
                    if (Wattage != propertyValue)
                    {
                        // The wattage type is stored as its ID in LampWattage. For example, if the
                        // chosen type has ID 22, LampWattage becomes 22u, and the Wattage getter
                        // maps 22 back to that type.
                        LampWattage = Convert.ToUInt32(((FixtureWattageType)propertyValue).ID);
                        RaisePropertyChangeAndMarkDirty("Wattage");
                        this.UpdateDependantDimensions((FixtureWattageType)propertyValue);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "Family":
                    oldValue = this.Family;
                    // only update the family if new value is different
                    if (Family != propertyValue)
                    {
                        // A family change always goes through UpdateFamilyAndDependantDimensions.
                        // That method replaces FixtureInfo and then applies every dependent
                        // dimension it returns.
                        UpdateFamilyAndDependantDimensions((FixtureFamily)propertyValue);
                    }
                    break;

                case "FixtureType":
                    oldValue = this.FixtureType;
                    // only update the family if new value is different
                    if (FixtureType != propertyValue)
                    {
                        // FixtureInfo is replaced before the dependent pass.
                        // UpdateDependantDimensions then checks the new fixture type against the
                        // family of the updated FixtureInfo.
                        UpdateFixtureInfo((FixtureType)propertyValue);
                        this.UpdateDependantDimensions((FixtureType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "LumenOutput":
                    oldValue = this.LumenOutput;
                    // only update the LumenOutput if new value is different
                    if (LumenOutput != propertyValue)
                    {
                        // The field is assigned directly because the property setter would loop
                        // back into SetProperty.
                        lumenOutput = (LumenOutputType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("LumenOutput");
                        this.UpdateDependantDimensions((LumenOutputType)propertyValue);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "ColorTemperature":
                    oldValue = this.ColorTemperature;
                    // only update the ColorTemperature if new value is different
                    if (ColorTemperature != propertyValue)
                    {
                        // The new colour temperature is stored before its dependents are
                        // recalculated, so dimensions that must change are resolved against the
                        // new value.
                        colorTemperature = (ColorTemperatureType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ColorTemperature");
                        this.UpdateDependantDimensions((ColorTemperatureType)propertyValue);
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                default:
                    // Any other property, such as LoadType or Voltage, is handled by the base
                    // class. ManufacturerModel is signalled when the base returns an old value
                    // that is not the same object as the new one.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    if (oldValue != propertyValue)
                    {
                        //Raise property change for Model Information to update in all related objects.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
            }

            // The caller receives the value as it was before this call. It is null only when the
            // base returns null.
            return oldValue;
        }

        /// <summary>
        /// Method to updated the dependant dimensions based on a specified dimension
        /// </summary>
        private void UpdateDependantDimensions(FixtureDimension newValue)
        {
            //Fixture Size for Cree ECO Embedded is intependant of the family and fixture type,
            //so check the family and fixture combo before making the update also.
            if (newValue.DimensionFamily.Contains(this.Family))
            {
                // if the new dimension is not compatible with the current dimensions
                if (!GetAllPossibleDimensionValues(newValue.GetDimensionType(), this.Family)
                    .Single(p => p.Key == newValue).Value)
                {
                    // iterate selected dependent dimensions
                    foreach (var dependentDimension in GetDependentDimensionsThatNeedChange(newValue))
                    {
                        // Each dependent value is applied with UpdateDimension, which writes the
                        // field directly. No PreValidate and no further cascade happen for these
                        // secondary changes.
                        UpdateDimension(dependentDimension);
                    }
                }
            }
            else
            {
                // The value belongs to a different family, so FixtureInfo is replaced and the
                // dependents are rebuilt without first checking compatibility in the current
                // family.
                UpdateFamilyAndDependantDimensions(newValue);
            }
        }

        /// <summary>
        /// Method to updated the family and dependant dimensions based on a specified dimension
        /// </summary>
        private void UpdateFamilyAndDependantDimensions(FixtureDimension newValue)
        {
            // FixtureInfo is updated first, so Family and FixtureType already show the new family
            // while the dependent dimensions are selected and applied.
            UpdateFixtureInfo(newValue);

            // iterate selected dependent dimensions
            foreach (var dependentDimension in GetDependentDimensionsThatNeedChange(newValue))
            {
                // Unlike UpdateDependantDimensions, this loop runs whether or not the new value
                // was compatible with the previous dimensions.
                UpdateDimension(dependentDimension);
            }
        }
        #endregion SetProperty over riding

        #region Copy over riding

        /// <summary>
        /// Copies a cree ecosystem embedded fixture instance into its targe.
        /// </summary>
        /// <param name="target">Cloned instance of a cree fixture</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The copy sets the target's public properties, so each value runs through
            // SetPropertyInternal on the target. That includes PreValidate and the
            // dependent-dimension pass, so the order of these assignments matters.
            EcosystemEmbeddedFixture treg = (EcosystemEmbeddedFixture)target;
            treg.Wattage = this.Wattage;
            treg.LumenOutput = this.LumenOutput;
            treg.ColorTemperature = this.ColorTemperature;
            treg.DefaultControls = this.DefaultControls;
            treg.Options = this.Options;
            treg.MountingType = this.MountingType;
            // Family and FixtureType are copied last. If either differs on the target, its cascade
            // can still rewrite dimensions that were copied above.
            treg.Family = this.Family;
            treg.FixtureType = this.FixtureType;

            // Call base
            base.CopySingleChildPropertyInternal(target);
        }

        #endregion Copy over riding

        #region IsCloneOf over riding

        /// <summary>
        /// IsCloneOfInternal
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Any object that is not of this type gives null, which makes the result false.
            EcosystemEmbeddedFixture other = cloneDomainObject as EcosystemEmbeddedFixture;
            bool isClone = false;
            // checking for clones
            if (other != null && other.Wattage == this.Wattage
                && other.Size == this.Size
                && other.LumenOutput == this.LumenOutput
                && other.ColorTemperature == this.ColorTemperature
                && other.DefaultControls == this.DefaultControls
                && other.Options == this.Options
                && other.MountingType == this.MountingType
                && other.Family == this.Family
                && other.FixtureType == this.FixtureType
                && base.IsCloneOfInternal(cloneDomainObject))
            {
                // A clone must match on every dimension of this class and also pass the base class
                // checks.
                isClone = true;
            }

            return isClone;
        }
        #endregion IsCloneOf over riding




        #region HLDimmingProtocolFixtureBase abstract methods implementation

        /// <summary>
        /// Gets the cree fixture dimensions
        /// </summary>
        protected override Dictionary<FixtureDimensionType, FixtureDimension> GetFixtureDimensions()
        {
            // Builds a fresh map of all ten dimensions from the current state.
            // GetManufacturerModel reads it, so every dimension shown here is part of the
            // model-number lookup.
            return new Dictionary<FixtureDimensionType, FixtureDimension>()
            {
                { FixtureDimensionType.Family, this.Family },
                { FixtureDimensionType.FixtureType, this.FixtureType},
                { FixtureDimensionType.CCT, ColorTemperature },
                { FixtureDimensionType.DefaultControl, DefaultControls },
                { FixtureDimensionType.Lumen, LumenOutput },
                { FixtureDimensionType.MountingType, MountingType },
                { FixtureDimensionType.Option, Options },
                { FixtureDimensionType.Size, Size },
                { FixtureDimensionType.Wattage, Wattage },
                { FixtureDimensionType.FixtureLoadType , FixtureLoadType.FromID((int)this.LoadType) }
            };
        }

        /// <summary>
        /// Checks to see if the given dimension value is equal to the value in the fixture
        /// </summary>
        /// <param name="dimensionValue">dimension value</param>
        /// <returns>true - dimension values match, false - otherwise</returns>
        protected override bool Matches(FixtureDimension dimensionValue)
        {
            // The value is compared with the fixture's current value of the same dimension type. A
            // dimension type not listed below stays false.
            bool matches = false;

            if (dimensionValue.GetDimensionType() == FixtureDimensionType.DefaultControl)
            {
                matches = dimensionValue == this.DefaultControls;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.FixtureType)
            {
                // This compares against FixtureInfo.FixtureType directly, which is the same source
                // the FixtureType property reads.
                matches = dimensionValue == this.FixtureInfo.FixtureType;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.MountingType)
            {
                matches = dimensionValue == this.MountingType;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Option)
            {
                matches = dimensionValue == this.Options;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Size)
            {
                matches = dimensionValue == this.Size;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Wattage)
            {
                matches = dimensionValue == this.Wattage;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.CCT)
            {
                matches = dimensionValue == this.ColorTemperature;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Lumen)
            {
                matches = dimensionValue == this.LumenOutput;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Family)
            {
                matches = dimensionValue == this.Family;
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.FixtureLoadType)
            {
                // The load type is converted from its numeric enum value, the same way as in
                // GetFixtureDimensions, so the two agree.
                matches = dimensionValue == FixtureLoadType.FromID((int)this.LoadType);
            }

            return matches;
        }

        /// <summary>
        /// Update the specified dimensiona dependent value for this fixture
        /// </summary>
        /// <param name="dependentValue">dependent value</param>
        protected override void UpdateDimension(FixtureDimension dependentValue)
        {
            // Dispatch uses the exact runtime type. A FixtureFamily or FixtureLoadType value
            // matches no branch and changes nothing.
            Type dependentType = dependentValue.GetType();

            if (dependentType == typeof(FixtureDefaultControls))
            {
                // Dependent updates write the backing member and raise the change for the public
                // property name, so bound views refresh without a new SetProperty cycle.
                this.FixtureDefaultControls = (FixtureDefaultControls)dependentValue;
                RaisePropertyChangeAndMarkDirty("DefaultControls");
            }
            else if (dependentType == typeof(FixtureMountingType))
            {
                this.FixtureMountingType = (FixtureMountingType)dependentValue;
                RaisePropertyChangeAndMarkDirty("MountingType");
            }
            else if (dependentType == typeof(FixtureOptions))
            {
                this.FixtureOptions = (FixtureOptions)dependentValue;
                RaisePropertyChangeAndMarkDirty("Options");
            }
            else if (dependentType == typeof(FixtureSize))
            {
                // Only the ID is stored. The Size getter recreates the FixtureSize from it.
                this.FixtureSize = dependentValue.ID;
                RaisePropertyChangeAndMarkDirty("Size");
            }
            else if (dependentType == typeof(FixtureType))
            {
                // A fixture-type change replaces FixtureInfo and raises no notification here.
                UpdateFixtureInfo((FixtureType)dependentValue);
            }
            else if (dependentType == typeof(FixtureWattageType))
            {
                // Stores the wattage type's ID, as the Wattage case of SetPropertyInternal does,
                // so the Wattage getter can map it back.
                this.LampWattage = (uint)((FixtureWattageType)dependentValue).ID;
                RaisePropertyChangeAndMarkDirty("Wattage");
            }
            else if (dependentType == typeof(LumenOutputType))
            {
                this.lumenOutput = (LumenOutputType)dependentValue;
                RaisePropertyChangeAndMarkDirty("LumenOutput");
            }
            else if (dependentType == typeof(ColorTemperatureType))
            {
                this.colorTemperature = (ColorTemperatureType)dependentValue;
                RaisePropertyChangeAndMarkDirty("ColorTemperature");
            }
        }
        #endregion HLDimmingProtocolFixtureBase abstract methods implementation

        #region GetManufacturerModel

        /// <summary>
        /// Gets the manufacturer model for the cree fixture
        /// </summary>
        /// <returns>Manufacturer Model string</returns>
        private string GetManufacturerModel()
        {
            // build the dictionary out of the fixture which contains all the dimensions
            Dictionary<FixtureDimensionType, FixtureDimension> dict = GetFixtureDimensions();

            // return the filtered name
            return FixtureFilterInfoData.Instance.GetManufacturerModel(FixtureInfo, dict);
        }

        #endregion GetManufacturerModel

        #region Import and Generate CSV

        /// <summary>
        /// Reads a property through reflection by name on this runtime type for CSV export. Info
        /// objects and dimension values are reduced to their Id or ID, so the output holds numbers
        /// rather than objects.
        /// </summary>
        internal override object GetFixturePropertyValue(System.Reflection.PropertyInfo[] propertyInfos, int propertyIndex)
        {
            object returnValue = null;
            try
            {
                // Looks up the property by name on this object's own type, not through the
                // supplied PropertyInfo, so a hiding or overriding member of this class is the one
                // read.
                returnValue = this.GetType().GetProperty(propertyInfos[propertyIndex].Name).GetValue(this, null);
                // A null value is returned as null without any conversion.
                if (returnValue != null)
                {
                    if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureInfo))
                    {
                        // A FixtureInfo is exported as its Id, which InitializeFromCSVFile later
                        // looks up in FixtureInfoList.
                        returnValue = (returnValue as FixtureInfo).Id;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(InfoObjects.ModelInfo.ModelInfo))
                    {
                        returnValue = (returnValue as InfoObjects.ModelInfo.ModelInfo).Id;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureWattageType))
                    {
                        // Each dimension type below is exported as its ID, matching the FromID
                        // calls in InitializeFromCSVFile.
                        returnValue = (returnValue as FixtureWattageType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LumenOutputType))
                    {
                        returnValue = (returnValue as LumenOutputType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureSize))
                    {
                        returnValue = (returnValue as FixtureSize).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(ColorTemperatureType))
                    {
                        returnValue = (returnValue as ColorTemperatureType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureOptions))
                    {
                        returnValue = (returnValue as FixtureOptions).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureMountingType))
                    {
                        returnValue = (returnValue as FixtureMountingType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureDefaultControls))
                    {
                        returnValue = (returnValue as FixtureDefaultControls).ID;
                    }
                }
            }
            catch (System.Reflection.TargetInvocationException exception)
            {
                // Reflection wraps getter exceptions in TargetInvocationException. Only an
                // InvalidLoadTypePropertyException is swallowed, and then the result is null
                // because returnValue was never assigned. Any other exception is rethrown.
                if (!(exception.InnerException is InvalidLoadTypePropertyException))
                {
                    throw;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Method to read dictionary values for this specific fixture and initialize.
        /// </summary>
        /// <param name="propertiesMap"></param>
        internal override bool InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            // Every recognised key is parsed, applied and removed from the map, and the remaining
            // keys go to the base class. A value that maps to no known type sets the result to
            // false, but parsing goes on with the other keys.
            bool isSuccessful = true;
            if (propertiesMap.ContainsKey("Wattage"))
            {
                // Convert.ToInt32 throws FormatException on non-numeric text. Such a value stops
                // the import with an exception rather than returning false.
                FixtureWattageType value = FixtureWattageType.FromID(System.Convert.ToInt32(propertiesMap["Wattage"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    // Wattage, Size, Options, MountingType and DefaultControls are applied through
                    // their properties, so rules run and dependent dimensions can change.
                    this.Wattage = value;
                }

                // Removing the key keeps the base class from trying to handle the same column
                // again. This also changes the caller's dictionary.
                propertiesMap.Remove("Wattage");
            }

            if (propertiesMap.ContainsKey("FixtureInfo"))
            {
                // FixtureInfo is matched by Id against the loaded list and assigned to the field
                // directly, so no family cascade or rule check runs.
                FixtureInfo value = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Id == System.Convert.ToInt32(propertiesMap["FixtureInfo"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    // This sets FixtureInfo before the property-based assignments below, so their
                    // compatibility checks run against the imported family and fixture type.
                    this.fixtureInfo = value;
                }

                propertiesMap.Remove("FixtureInfo");
            }

            if (propertiesMap.ContainsKey("LumenOutput"))
            {
                LumenOutputType value = LumenOutputType.FromID(System.Convert.ToInt32(propertiesMap["LumenOutput"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    // Lumen output and colour temperature are assigned to their fields directly. A
                    // later property-based assignment, such as Size, can still replace them
                    // through the dependent pass.
                    this.lumenOutput = value;
                }

                propertiesMap.Remove("LumenOutput");
            }

            // Either column name is accepted, and "FixtureSize" wins when both are present. For
            // example, a map with both keys uses and removes only "FixtureSize", and "Size" goes
            // on to the base class.
            string sizePropertyIdentifier = propertiesMap.ContainsKey("FixtureSize") ? "FixtureSize" : "Size";
            if (propertiesMap.ContainsKey(sizePropertyIdentifier))
            {
                FixtureSize value = InfoObjects.ModelInfo.FixtureSize.FromID(System.Convert.ToInt32(propertiesMap[sizePropertyIdentifier]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    this.Size = value;
                }

                propertiesMap.Remove(sizePropertyIdentifier);
            }


            if (propertiesMap.ContainsKey("ColorTemperature"))
            {
                ColorTemperatureType value = ColorTemperatureType.FromID(Convert.ToInt32(propertiesMap["ColorTemperature"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    // Colour temperature is assigned after Size, so a colour-temperature change
                    // made by the size cascade is overwritten by the imported value.
                    this.colorTemperature = value;
                }

                propertiesMap.Remove("ColorTemperature");
            }

            if (propertiesMap.ContainsKey("Options"))
            {
                FixtureOptions value = FixtureOptions.FromID(Convert.ToInt32(propertiesMap["Options"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    this.Options = value;
                }

                propertiesMap.Remove("Options");
            }

            if (propertiesMap.ContainsKey("MountingType"))
            {
                FixtureMountingType value = FixtureMountingType.FromID(Convert.ToInt32(propertiesMap["MountingType"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    this.MountingType = value;
                }

                propertiesMap.Remove("MountingType");
            }

            if (propertiesMap.ContainsKey("DefaultControls"))
            {
                FixtureDefaultControls value = FixtureDefaultControls.FromID(Convert.ToInt32(propertiesMap["DefaultControls"]));
                if (value == null)
                {
                    isSuccessful = false;
                }
                else
                {
                    this.DefaultControls = value;
                }

                propertiesMap.Remove("DefaultControls");
            }

            // ManufacturerModel is computed from the dimensions, so any imported value is thrown
            // away rather than handed to the base class.
            if (propertiesMap.ContainsKey("ManufacturerModel"))
            {
                propertiesMap.Remove("ManufacturerModel");
            }

            // The base class receives only the keys not consumed above. Its failure also marks the
            // whole import as unsuccessful.
            if (!base.InitializeFromCSVFile(propertiesMap))
            {
                isSuccessful = false;
            }

            // The object is cached even when some values failed, so later FetchInternal calls for
            // this ID return this instance.
            Cache.GetCache().Add(this);
            return isSuccessful;
        }
        #endregion Import and Generate CSV

        /// <summary>
        /// This method is used to write database columns that are specific to this DerivedClass
        /// </summary>
        /// <param name="writer"></param>        
        protected override void WriteCustomFixtureSpecificProperties(IWriter writer)
        {
            // The row holds columns for every fixture kind. Each other kind's WriteNullProperties
            // blanks its own columns, and this type writes its two IDs in between.
            LedFixture.WriteNullProperties(writer);
            BelridorFixture.WriteNullProperties(writer);
            // The lumen and colour-temperature IDs are written as uint. InitializeFromDatabase
            // reads them back as Int32 and maps them with FromID.
            writer.Write("LumenOutputID", (uint)this.LumenOutput.ID);
            writer.Write("ColorTemperatureID", (uint)this.ColorTemperature.ID);
            LedClassicFixture.WriteNullProperties(writer);
            LSIFixture.WriteNullProperties(writer);
        }

        /// <summary>
        /// This method is used to write null database columns that are specific to this DerivedClass
        /// </summary>
        /// <param name="writer"></param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes 0 into both of this type's columns, the same way this class blanks other
            // fixture kinds' columns through their WriteNullProperties.
            writer.Write("LumenOutputID", Convert.ToUInt32(0));
            writer.Write("ColorTemperatureID", Convert.ToUInt32(0));
        }
    }
}
