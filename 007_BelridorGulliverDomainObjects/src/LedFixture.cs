/*
 * Models one configurable LED downlight in a project as a set of option dimensions held partly in
 * plain fields and partly in shared catalogue records (LedFixtureInfo, TrimOptionInfo,
 * ControlMethodInfo). The static constructor attaches naming, range and wiring rules to the type.
 * Every setter reaches SetPropertyInternal, which pre-validates, stores the value and calls
 * UpdateRestrictedDimension; that method applies the combinations the filter data forces and then
 * swaps in matching catalogue records. The model string is rebuilt from the current codes on each
 * read. Instances are cached by id, loaded from a database reader or a CSV map, and written as two
 * parallel sets of id columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;

using Belridor.Gulliver.Infrastructure.Configuration;

using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a specific fixture model that appears in project. These fixtures refer to types.
    /// </summary>
    public class LedFixture : Fixture, ILedFixture
    {
        #region Private Fields

        /// <summary>
        /// The option fields below are assigned directly only by the constructors, by the load
        /// paths, by the matching cases of SetPropertyInternal, and by the forced-change loop in
        /// UpdateRestrictedDimension. Nothing else writes them, so any other change has to go
        /// through a setter.
        /// </summary>
        private LedFixtureCeilingThicknessType ceilingThickness;
        private LedFixtureColorType color;
        private LedFixtureColorTempType colorTemp;
        /// <summary>
        /// Shared record that pairs a control method with an LED voltage, a size and a load type.
        /// ControlMethod and LEDVoltageType are read from it and have no fields of their own, so
        /// replacing this record changes both at once.
        /// </summary>
        private ControlMethodInfo controlMethodInfo;
        private LedFixtureHangingOptionType hangingOption;
        /// <summary>
        /// Catalogue record that supplies Family, Size, Housing and ModelInfo, and, through its
        /// TrimOptionInfo, also Series, Flange, Aperture, TrimStyle and TrimOption. None of those
        /// nine values is stored anywhere else on the fixture.
        /// </summary>
        private LedFixtureInfo ledFixtureInfo;
        private LedFixtureLensType lens;
        private LedFixtureOptionType options;
        private LedFixtureBeamType beam;
        /// <summary>
        /// Kept in step with the inherited numeric LampWattage. Whenever this wattage type changes,
        /// LampWattage is set to its ActualWattage, so the wattage rules registered on LampWattage
        /// see the same number.
        /// </summary>
        private LedFixtureLampWattageType ledFixtureLampWattage;

        #endregion

        #region Static Constructor

        /// <summary>
        /// Each Create call attaches a rule to this type under either a property name or a command
        /// type. The same rule class is therefore registered several times so that it is checked
        /// again for each property or command that affects what it tests.
        /// </summary>
        static LedFixture()
        {
            // Names must not clash with other user-defined fixtures or fixture groups. The message
            // passed in is the duplicate-name text.
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(LedFixture), "Name", I18NStrings.DuplicatedFixtureNameErrorMessage);
            // The pattern allows 0 to 15 characters in total. An empty name therefore passes this
            // rule, and a 16-character name fails it.
            StringValidationRules.Create(typeof(LedFixture), "Name", I18NStrings.StringWrongLength, @"^.{0,15}$");
            // Notes are capped at 512 characters, and empty notes pass.
            StringValidationRules.Create(typeof(LedFixture), "Notes", I18NStrings.NotesLongerThan512Text, @"^.{0,512}$");
            // A description may be empty or up to 100 characters long. The two rules that follow
            // add character-set and whitespace checks on the same property.
            StringValidationRules.Create(typeof(LedFixture), "FixtureDescription", I18NStrings.FixtureDetailStringWrongLengthErrorMessage, @"^.{0,100}$");
            // Only word characters, punctuation, whitespace and symbols may appear. A character
            // outside those classes, such as a control character, makes the description fail.
            StringValidationRules.Create(typeof(LedFixture), "FixtureDescription", I18NStrings.FixtureDetailInvalidCharacterErrorMessage, @"^[\w\p{P}\s\p{S}]*$");
            // This pattern rejects leading or trailing whitespace. The three alternatives accept
            // two or more characters with non-space ends, a single non-space character, or the
            // empty string. For example, " Lamp" and "Lamp " fail, while "Lamp" and "L" pass.
            StringValidationRules.Create(typeof(LedFixture), "FixtureDescription", I18NStrings.FixtureDetailInvalidStringErrorMessage, @"^\S.*\S$|^\S$|^$");
            // LampWattage is bounded by 0 and 9999. LampWattage is also set indirectly whenever
            // LedFixtureLampWattage changes, so a wattage type's ActualWattage must fall in this
            // range.
            RangeValidationRules<int>.Create(typeof(LedFixture), "LampWattage", I18NStrings.AssignedLampWattageOutOfRangeErrorMessage, 0, 9999);
            // LampQuantity is bounded by 1 and 999, so the lower bound is 1 and not 0.
            RangeValidationRules<int>.Create(typeof(LedFixture), "LampQuantity", I18NStrings.AssignedLampQuantityOutOfRangeErrorMessage, 1, 999);

            // Check Load Type compatibility in Load
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LedFixture), "LoadType", I18NStrings.IncompatibleLoadTypesErrorMessage_InLoad);

            // The count limits on links and zones are checked again whenever LoadType changes. A
            // LoadType change can come from UpdateRestrictedDimension when a new ControlMethodInfo
            // is chosen.
            MaxNumOfLoadsPerLinkRule.Create(typeof(LedFixture), "LoadType", I18NStrings.ExceedingMaxFixturesPerLinkErrorMessage);
            MaxNumberOfSwitchLegOnZone.Create(typeof(LedFixture), "LoadType", I18NStrings.ExceedingMaxSwitchLegOnZone);
            MaxAssignedZoneCountOnLink.Create(typeof(LedFixture), "LoadType", I18NStrings.ExceedingMaxZoneOnLink);

            // Zone and controller compatibility rules for the load type. They share the LoadType
            // key, so all of them run when the load type changes.
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LedFixture), "LoadType", I18NStrings.IncompatibleZone);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LedFixture), "LoadType", I18NStrings.IncompatibleSwitchlegControllerForLoadType);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LedFixture), "LoadType", I18NStrings.CannotAssignMultiswitchLegOnZCU);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(LedFixture), "LoadType", I18NStrings.LoadTypeIsIncompatibleWithEmergencyAndNightLightModeErrorMessage);
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(LedFixture), "LoadType", I18NStrings.SwitchedLegWithDaliEmergencyCannotBeZonedErrorMessage);

            // LoadType must be supported by the configured product. The constructor's default
            // control method is picked per product type partly for this reason.
            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(LedFixture), "LoadType", I18NStrings.LoadTypeNotSupportedByCurrentProduct);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedFixture), "LoadType", I18NStrings.IncompatibleSwitchlegController);
            // This is the only registration here without a message argument. It is registered
            // again below for each property that feeds the wattage or voltage total, so an
            // over-rating total is caught whichever of those properties is edited.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "LoadType");
            
            // Rule to allow Load Type change only if compitable
            FixtureLoadTypeChangeIsCompatible.Create(typeof(LedFixture), "LoadType", I18NStrings.Unsupportededit);

            // Every fixture in one load must share the same LED voltage. The check is keyed on
            // LEDVoltageType, and that property changes only through a new ControlMethodInfo.
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(LedFixture), "LEDVoltageType", I18NStrings.IncompatibleVoltageErrorMessage);

            // The wattage-rating rule is repeated for each property that alters the fixture's
            // power or voltage, including ones kept by the base class.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "BallastInterface");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "FixtureWattage");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "LampWattage");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "LampQuantity");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "BallastInfo");
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), "Voltage");
            // The power and voltage compatibility check is likewise repeated for the lamp,
            // fixture-wattage and voltage properties.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedFixture), "LampWattage", I18NStrings.IncompatibleSwitchlegController);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedFixture), "LampQuantity", I18NStrings.IncompatibleSwitchlegController);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedFixture), "FixtureWattage", I18NStrings.IncompatibleSwitchlegController);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedFixture), "Voltage", I18NStrings.IncompatibleSwitchlegController);

            // Check if switchleg assigned to sw controller nested in fixture is valid
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.IncompatibleSwitchlegControllerAssignment);

            // From here on, most registrations are keyed on AssignItemCommand instead of a
            // property name, so these checks apply when the fixture is assigned to something.
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.CannotAssignMultiswitchLegOnZCU);

            // This limit is keyed on another fixture type rather than on a command.
            MaxNumOfLoadsPerLinkRule.Create(typeof(LedFixture), typeof(BelridorFixture), I18NStrings.ExceedingMaxFixturesPerLinkErrorMessage);
            // Sensor and emergency-status compatibility checks are applied when the fixture is
            // assigned to a device.
            IsSensorCompatibleToNonEcoDevice.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.IncompatibleSensorAssignment);
            LUTELICompatibleDeviceRule.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.LumSense);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.NonEcoDevicehasLoadswithSameEmergencyMode);
			
			// The wattage-rating and power checks are also applied on assignment, because
			// assigning the fixture adds its wattage to a new total.
			SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LedFixture), typeof(AssignItemCommand));
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.IncompatibleSwitchlegController);

            // Zone compatibility on assignment, including zones on remote controls, mirrors the
            // LoadType-keyed zone rule above.
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LedFixture), typeof(AssignItemCommand),I18NStrings.IncompatibleZone);
            ZoneCompatibleToRemoteMaestro.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.IncompatibleZoneAssignmentonRemotemaestro);

            // Control method check
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(LedFixture), typeof(AssignItemCommand), I18NStrings.IncompatibleLoadAssignment);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Bare constructor used by FetchInternal. It sets only ObjectType and leaves every option
        /// field and record null until InitializeFromDatabase or DBFetch fills them. Reading
        /// derived properties such as ManufacturerModel or Size before then dereferences null.
        /// </summary>
        internal LedFixture(ObjectType objectType)
        {
            this.ObjectType = objectType;
        }

        /// <summary>
        /// Builds a new fixture with default options. The order matters: ledFixtureInfo has to be
        /// set before GetDefaultLedFixtureControlMethodType, which may replace it, and before Size
        /// is read to choose the ControlMethodInfo list.
        /// </summary>
        LedFixture(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            // The first listed colour temperature and hanging option are the defaults. The other
            // options use fixed named values.
            this.colorTemp = LedFixtureColorTempType.Values[0];
            this.hangingOption = LedFixtureHangingOptionType.Values[0];
            this.ceilingThickness = LedFixtureCeilingThicknessType.Upto_Half_Inch;
            this.color = LedFixtureColorType.MatteWhite;
            this.lens = LedFixtureLensType.FrostedGlass;
            this.options = LedFixtureOptionType.None;
            this.beam = LedFixtureBeamType.ThirtyDegreeBeam;
            // Picks the first catalogue entry that has no housing and a round aperture. If none
            // exists, ledFixtureInfo stays null and the later Size read fails.
            this.ledFixtureInfo = LedFixtureInfo.LedFixtureInfoList.FirstOrDefault(info => info.Housing == LedFixtureHousingType.No && info.TrimOptionInfo.Aperture == LedFixtureApertureType.Round);

            // This call may also switch ledFixtureInfo to another family, depending on the product
            // type.
            LedFixtureControlMethodType defultLedFixtureControlMethodType = this.GetDefaultLedFixtureControlMethodType();

            // The project supplies two candidate voltages. The selected location's most common
            // voltage is tried first.
            Project project = Project.Fetch();
            // The record is looked up in the list for this Size, matching the default control
            // method and the preferred voltage. SingleOrDefault throws if two records match, so
            // each (size, method, voltage) combination must be unique.
            this.controlMethodInfo = ControlMethodInfo.ControlMethodInfoListMap[Size].SingleOrDefault(p => p.ControlMethod.Equals(defultLedFixtureControlMethodType) && p.Voltage.Equals(project.SelectedLocationMostCommonVoltage)); ;

            // If the preferred voltage has no record, the project's alternate voltage is tried. If
            // that also finds nothing, controlMethodInfo stays null and the next statement throws.
            if (this.controlMethodInfo == null)
            {
                this.controlMethodInfo = ControlMethodInfo.ControlMethodInfoListMap[Size].SingleOrDefault(p => p.ControlMethod.Equals(defultLedFixtureControlMethodType) && p.Voltage.Equals(project.AlternateVoltage));
            }

            // Voltage and LoadType are base-class values copied from the chosen record. This keeps
            // the base-level load rules in agreement with what the record implies.
            this.Voltage = this.controlMethodInfo.Voltage;
            this.LoadType = this.controlMethodInfo.LoadType;
            // The default wattage type is set, and LampWattage mirrors its ActualWattage, as it
            // does everywhere else the wattage type changes.
            this.ledFixtureLampWattage = LedFixtureLampWattageType.FifteenWatts;
			this.LampWattage = (uint)this.ledFixtureLampWattage.ActualWattage;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the object type of the fixture.
        /// </summary>
        /// <value>The type of the object.</value>
        [Exportable]
        public sealed override ObjectType ObjectType
        {
            get
            {
                return base.ObjectType;
            }
            // The setter is protected. The bare loading constructor uses it to stamp the type
            // before any data is read.
            protected set
            {
                base.ObjectType = value;
            }
        }

        /// <summary>
        /// Like the other option setters, this one only forwards to SetProperty. The matching case
        /// in SetPropertyInternal stores the field and may then change other dimensions through
        /// UpdateRestrictedDimension.
        /// </summary>
        [Exportable]
        public LedFixtureColorTempType ColorTemp
        {
            get { return this.colorTemp; }
            set
            {
                this.SetProperty("ColorTemp", value);
               
            }
        }

        [Exportable]
        public LedFixtureHangingOptionType HangingOption
        {
            get { return this.hangingOption; }
            set
            {
                this.SetProperty("HangingOption", value);
               
            }
        }

        [Exportable]
        public LedFixtureCeilingThicknessType CeilingThickness
        {
            get { return this.ceilingThickness; }
            set
            {
                this.SetProperty("CeilingThickness", value);
               
            }
        }

        [Exportable]
        public LedFixtureColorType Color
        {
            get { return this.color; }
            set
            {
                this.SetProperty("Color", value);
               
            }
        }

        [Exportable]
        public LedFixtureLensType Lens
        {
            get { return this.lens; }
            set
            {
                this.SetProperty("Lens", value);
               
            }
        }

        [Exportable]
        public LedFixtureOptionType Options
        {
            get { return this.options; }
            set
            {
                this.SetProperty("Options", value);
               
            }
        }

        /// <summary>
        /// Read-only, and taken from the current LedFixtureInfo, so it follows any record swap made
        /// by UpdateLedFixtureInfo.
        /// </summary>
        public ModelInfo ModelInfo
        {
            get { return this.LedFixtureInfo.ModelInfo; }
            
        }

        [Exportable]
        public LedFixtureBeamType Beam
        {
            get { return this.beam; }
            set
            {
                this.SetProperty("Beam", value);
               
            }
        }

        /// <summary>
        /// Rebuilt on every read from seventeen codes. The first fourteen are run together, then a
        /// hyphen, then colour, lens and options. With codes F, S, G, 4, R, N, 15, 30, W, P, 1, H,
        /// T, X and then M, L, 0, the result is FSG4RN1530WP1HTX-ML0. Nothing is stored;
        /// SetPropertyInternal raises a ManufacturerModel change notice when a contributing option
        /// moves.
        /// </summary>
        [Exportable]
        public override string ManufacturerModel
        {
            get
            {
                string manufacturerModel = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}-{14}{15}{16}",
                       this.Family.Code,
                       this.Series.Code,
                       this.Flange.Code,
                       this.Size.Code,
                       this.Aperture.Code,
                       this.Housing.Code,
                       this.LedFixtureLampWattage.Code,
                       this.ColorTemp.Code,
                       this.Beam.Code,
                       this.ControlMethod.Code,
                       this.ControlMethodInfo.LEDVoltageTypeCode,
                       this.HangingOption.Code,
                       this.CeilingThickness.Code,
                       this.TrimOption.Code,
                       this.Color.Code,
                       this.Lens.Code,
                       this.Options.Code);
                return manufacturerModel;
            }
        }

        /// <summary>
        /// Setting this property stores the record as given, without the restriction pass. The
        /// ControlMethod and LEDVoltageType setters, by contrast, choose a record through
        /// UpdateRestrictedDimension.
        /// </summary>
        [Exportable]
        public ControlMethodInfo ControlMethodInfo
        {
            get { return this.controlMethodInfo; }
            set 
            {
                this.SetProperty("ControlMethodInfo", value);
               
            }
        }

        /// <summary>
        /// Read from ControlMethodInfo. Setting it stores no method value; instead,
        /// UpdateRestrictedDimension looks up a ControlMethodInfo for the new method with the
        /// current voltage and size.
        /// </summary>
        public LedFixtureControlMethodType ControlMethod
        {
            get
            {
				return ControlMethodInfo.ControlMethod;
            }
            set 
            { 
                this.SetProperty("ControlMethod", value);
               
            }
		}

        /// <summary>
        /// Read from ControlMethodInfo. Setting it has the same effect as ControlMethod: a new
        /// record is looked up for the requested voltage.
        /// </summary>
        public LedFixtureVoltageType LEDVoltageType
        {
            get
            {
				return ControlMethodInfo.LEDVoltageType;
            }
            set 
            { 
                this.SetProperty("LEDVoltageType", value);
               
            }
		}

        /// <summary>
        /// No setter. The record changes only through UpdateLedFixtureInfo, the database and CSV
        /// loaders, and the constructor.
        /// </summary>
        [Exportable]
        public LedFixtureInfo LedFixtureInfo
        {
            get { return this.ledFixtureInfo; }
        }

        /// <summary>
        /// Family, Size and Housing are read from LedFixtureInfo. Their setters only trigger
        /// UpdateRestrictedDimension, which then swaps in a different LedFixtureInfo record.
        /// </summary>
        public LedFixtureFamilyType Family
        {
            get
            {
                return this.LedFixtureInfo.Family;
            }
            set
            {
                this.SetProperty("Family", value);
               
            }
        }

        public LedFixtureSizeType Size
        {
            get
            {
                return this.LedFixtureInfo.Size;
            }
            set
            {
                this.SetProperty("Size", value);
               
            }
        }

        public LedFixtureHousingType Housing
        {
            get
            {
                return this.LedFixtureInfo.Housing;
            }
            set
            {
                this.SetProperty("Housing", value);
               
            }
        }

        /// <summary>
        /// Setting this routes to SetPropertyInternal, which does not keep the given record. It
        /// picks a LedFixtureInfo matching the trim's TrimOption and SizeType, while keeping the
        /// current family and housing.
        /// </summary>
        public TrimOptionInfo TrimOptionInfo
        {
            get
            {
                return this.LedFixtureInfo.TrimOptionInfo;
            }
            set
            {
                this.SetProperty("TrimOptionInfo", value);
               
            }
        }

        /// <summary>
        /// Read-only. It is one of the four values UpdateLedFixtureInfo uses to choose a catalogue
        /// record.
        /// </summary>
        public LedFixtureTrimOptionType TrimOption
        {
            get
            {
                return this.TrimOptionInfo.TrimOption;
            }
        }

        /// <summary>
        /// Series, Flange, Aperture and TrimStyle are read from the trim record. Changing any of
        /// them makes UpdateRestrictedDimension resolve a new TrimOptionInfo.
        /// </summary>
        public LedFixtureSeriesType Series
        {
            get
            {
                return this.TrimOptionInfo.Series;
            }
            set
            {
                this.SetProperty("Series", value);
               
            }
        }

        public LedFixtureFlangeType Flange
        {
            get
            {
                return this.TrimOptionInfo.Flange;
            }
            set
            {
                this.SetProperty("Flange", value);
               
            }
        }

        public LedFixtureApertureType Aperture
        {
            get
            {
                return this.TrimOptionInfo.Aperture;
            }
            set
            {
                this.SetProperty("Aperture", value);
               
            }
        }

        public LedFixtureTrimStyleType TrimStyle
        {
            get
            {
                return this.TrimOptionInfo.TrimStyle;
            }
            set
            {
                this.SetProperty("TrimStyle", value);
               
            }
        }

        /// <summary>
        /// Setting this also rewrites the numeric LampWattage. See the LedFixtureLampWattage case
        /// in SetPropertyInternal.
        /// </summary>
        [Exportable]
        public LedFixtureLampWattageType LedFixtureLampWattage
        {
            get { return this.ledFixtureLampWattage; }
            set
            {
                this.SetProperty("LedFixtureLampWattage", value);
               
            }
        }

        /// <summary>
        /// Returns the shared static array, so every fixture sees the same instance. Viewed as an
        /// IList over an array, Add and Remove throw NotSupportedException, while indexer writes
        /// would change it for all fixtures.
        /// </summary>
        public IList<LedFixtureDimensionDefinition> LedFixtureDimensionDefinitions
        {
            get { return ledFixtureDimensionDefinitions; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Maps each value of one dimension, as offered for the project's available voltages, to
        /// whether it may be chosen now. An obsolete fixture, where any current choice is invalid
        /// for the product, gets false for every value. Otherwise, a value is tested against the
        /// filter data only when a restriction exists for this size and fixture, and is allowed
        /// when no restriction exists.
        /// </summary>
        public IDictionary<LedFixtureDimension, bool> GetLedFixtureDimensionValue(LedFixtureDimensionDefinition dimensionDefinition)
        {
            Dictionary<LedFixtureDimension, bool> ledFixtureDimensionDictionary = new Dictionary<LedFixtureDimension, bool>();
            List<VoltageTypes> availableVoltages = Project.Fetch().GetAvailableVoltages();
            if (IsObsoleteLedFixture())
            {
                foreach (LedFixtureDimension dimension in dimensionDefinition.Values(availableVoltages))
                {
                    // Dictionary.Add throws on a duplicate key, so Values must not return the same
                    // dimension value twice.
                    ledFixtureDimensionDictionary.Add(dimension, false);
                }
            }
            else
            {
                foreach (LedFixtureDimension dimension in dimensionDefinition.Values(availableVoltages))
                {
                    // The restriction lookup is given this fixture, so the answer depends on every
                    // option currently selected, not just on Size.
                    if (Singleton<LedFixtureFilterInfoData>.Instance.ContainRestrictionInfo(dimension,this.Size, this))
                    {
                        bool isAllowed = Singleton<LedFixtureFilterInfoData>.Instance.IsAllowed(dimension, this);
                        ledFixtureDimensionDictionary.Add(dimension, isAllowed);
                    }
                    else
                    {
                        ledFixtureDimensionDictionary.Add(dimension, true);
                    }
                }
            }
            return ledFixtureDimensionDictionary;
           
        }

        /// <summary>
        /// A preview only. It asks the filter data which other dimensions would have to change if
        /// the given value were chosen, but applies nothing. UpdateRestrictedDimension runs the
        /// same query and does apply the result.
        /// </summary>
        public IDictionary<LedFixtureDimensionType, LedFixtureDimension> GetListOfPropertiesNeedToBeChanged(LedFixtureDimension changedDimensionValue)
        {
            Project project = Project.Fetch();
            return Singleton<LedFixtureFilterInfoData>.Instance.GetListOfPropertiesNeedToBeChanged(changedDimensionValue, this, project.GetAvailableVoltages());
        }
      

        #endregion

        #region Internal Methods

        /// <summary>
        /// Factory for new fixtures. It runs the full defaulting constructor, which needs a
        /// fetchable Project.
        /// </summary>
        internal static LedFixture Create(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
        {
            return new LedFixture(objectType, name, belridorParent);
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Returns null for an id that is pending deletion. Otherwise it returns the cached
        /// instance, or a new one loaded by id through DBFetch when no reader is given, or from the
        /// current reader row when one is given. The reader path adds the object to the cache at
        /// the end of InitializeFromDatabase.
        /// </summary>
        private static LedFixture FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.LedFixture, id))
            {
                return null;
            }

            // The cache is checked before the reader is used. A cached fixture is returned as it
            // is, and the reader's row is ignored.
            LedFixture ledFixture = Cache.GetCache().Get(ObjectType.LedFixture, id) as LedFixture;
            if (ledFixture == null)
            {
                ledFixture = new LedFixture(ObjectType.LedFixture);
                if (reader == null)
                {
                    ledFixture.DBFetch(id);
                }
                else
                {
                    ledFixture.InitializeFromDatabase(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn<LedFixture>(ledFixture);
        }

        public static uint GetLedFixtureIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value here. Calling .Value on a null LedFixtureID
            // throws InvalidOperationException.
            return reader.GetUInt32("LedFixtureID").Value;
        }

        /// <summary>
        /// Used when iterating query results. Because of the cache check, repeated rows for the
        /// same id yield the same object.
        /// </summary>
        internal static LedFixture CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return LedFixture.FetchInternal(LedFixture.GetLedFixtureIdFromReader(reader), reader);
        }

        /// <summary>
        /// Typed as Fixture so callers can treat this like the other fixture kinds. It returns null
        /// for an id pending deletion.
        /// </summary>
        public static Fixture Fetch(uint id)
        {
            return LedFixture.FetchInternal(id, null);
        }

        /// <summary>
        /// Clears the value lists of every dimension definition. The definitions are static, so
        /// this affects all fixtures at once.
        /// </summary>
        public static void ClearLedFixtureDimensionDefinitions()
        {
            foreach (var ledFixtureDimensionDefinition in LedFixture.ledFixtureDimensionDefinitions)
            {
                ledFixtureDimensionDefinition.ClearValues();
            }
        }
        #endregion
     

        #region Protected Methods
        /// <summary>
        /// Base fields load first. Events are then suppressed while the option fields are assigned
        /// directly, which bypasses SetProperty, its rules and the restriction pass, so stored
        /// combinations are taken as they are. MarkOld runs before events are turned back on, and
        /// the object is then cached.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.SuppressEvent = true;

            // When LedFixtureInfoID is null, ledFixtureInfo is left as it was; for a new bare
            // instance, that means null.
            if (reader.GetUInt32("LedFixtureInfoID").HasValue)
            {
                this.ledFixtureInfo = LedFixtureInfo.Fetch(reader.GetNotNullUInt32("LedFixtureInfoID"));
            }
            this.colorTemp = LedFixtureColorTempType.FromID(reader.GetNotNullInt32("ColorTempTypeID"));
            this.controlMethodInfo = ControlMethodInfo.Fetch(reader.GetNotNullUInt32("ControlMethodInfoID"));
            // The base voltage field is set directly from the record rather than through the
            // Voltage property, so no change events or voltage rules fire during loading.
            this.voltage = this.controlMethodInfo.Voltage;
            this.hangingOption = LedFixtureHangingOptionType.FromID(reader.GetNotNullInt32("HangingOptionTypeID"));
            this.ceilingThickness = LedFixtureCeilingThicknessType.FromID(reader.GetNotNullInt32("CeilingThicknessTypeID"));
            this.color = LedFixtureColorType.FromID(reader.GetNotNullInt32("ColorTypeID"));
            this.lens = LedFixtureLensType.FromID(reader.GetNotNullInt32("LensTypeID"));
            this.options = LedFixtureOptionType.FromID(reader.GetNotNullInt32("OptionsTypeID"));
            this.beam = LedFixtureBeamType.FromID(reader.GetNotNullInt32("BeamID"));
            this.ledFixtureLampWattage = LedFixtureLampWattageType.FromID(reader.GetNotNullInt32("LedFixtureLampWattageID"));
            // This runs while events are still suppressed, so no change notices come from it.
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Takes the fixture-specific keys out of propertiesMap, removing each one so the base
        /// import sees only the rest. It returns false if any id failed to resolve, but still
        /// applies the ids that did. LedFixtureInfo, ColorTemp and ControlMethodInfo go straight to
        /// fields, while the later options go through property setters and so run rules and
        /// restriction passes.
        /// </summary>
        internal override bool InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            bool correctFileData = true;

            if (propertiesMap.ContainsKey("LedFixtureInfo"))
            {
                // An empty LedFixtureInfo value is skipped without marking the data as incorrect,
                // and the key is removed either way. Convert.ToUInt32 throws FormatException on
                // non-numeric text rather than returning false.
                if (propertiesMap["LedFixtureInfo"] != string.Empty)
                {
                    LedFixtureInfo ledfixtureInfo = LedFixtureInfo.Fetch(Convert.ToUInt32(propertiesMap["LedFixtureInfo"]));
                    if (ledfixtureInfo == null)
                    {
                        correctFileData = false;
                    }
                    else
                    {
                        this.ledFixtureInfo = ledfixtureInfo;
                    }
                }
                propertiesMap.Remove("LedFixtureInfo");
            }

            if (propertiesMap.ContainsKey("ColorTemp"))
            {
                // Unlike LedFixtureInfo, this key has no empty-string check. Convert.ToInt32
                // throws FormatException on empty text.
                LedFixtureColorTempType colorTemp = LedFixtureColorTempType.FromID(Convert.ToInt32(propertiesMap["ColorTemp"]));
                if (colorTemp == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.colorTemp = colorTemp;
                }
                propertiesMap.Remove("ColorTemp");
            }

            if (propertiesMap.ContainsKey("ControlMethodInfo"))
            {
                // This is assigned before the setters below run. Their restriction passes read
                // ControlMethod, LEDVoltageType and Size from this record.
                ControlMethodInfo controlInfo = ControlMethodInfo.Fetch(Convert.ToUInt32(propertiesMap["ControlMethodInfo"]));
                if (controlInfo == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.controlMethodInfo = controlInfo;
                }
                propertiesMap.Remove("ControlMethodInfo");
            }
            // This runs even when the ControlMethodInfo key is absent, so controlMethodInfo must
            // already be set, for example by the constructor, or this statement throws.
            this.voltage = this.controlMethodInfo.Voltage;

            if (propertiesMap.ContainsKey("HangingOption"))
            {
                LedFixtureHangingOptionType hangingOption = LedFixtureHangingOptionType.FromID(Convert.ToInt32(propertiesMap["HangingOption"]));
                if (hangingOption == null)
                {
                    correctFileData = false;
                }
                else
                {
                    // The value is set through the property, so SetPropertyInternal may also
                    // adjust other dimensions to keep the combination valid. A later import key
                    // can then overwrite a value that an earlier setter forced.
                    this.HangingOption = hangingOption;
                }
                propertiesMap.Remove("HangingOption");
            }

            if (propertiesMap.ContainsKey("CeilingThickness"))
            {
                LedFixtureCeilingThicknessType ceilingThickness = LedFixtureCeilingThicknessType.FromID(Convert.ToInt32(propertiesMap["CeilingThickness"]));
                if (ceilingThickness == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.CeilingThickness = ceilingThickness;
                }
                propertiesMap.Remove("CeilingThickness");
            }

            if (propertiesMap.ContainsKey("Color"))
            {
                LedFixtureColorType color = LedFixtureColorType.FromID(Convert.ToInt32(propertiesMap["Color"]));
                if (color == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.Color = color;
                }
                propertiesMap.Remove("Color");
            }

            if (propertiesMap.ContainsKey("Lens"))
            {
                LedFixtureLensType lens = LedFixtureLensType.FromID(Convert.ToInt32(propertiesMap["Lens"]));
                if (lens == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.Lens = lens;
                }
                propertiesMap.Remove("Lens");
            }

            if (propertiesMap.ContainsKey("Options"))
            {
                LedFixtureOptionType options = LedFixtureOptionType.FromID(Convert.ToInt32(propertiesMap["Options"]));
                if (options == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.Options = options;
                }
                propertiesMap.Remove("Options");
            }

            // ManufacturerModel is derived, so any imported value is simply dropped.
            if (propertiesMap.ContainsKey("ManufacturerModel"))
            {
                propertiesMap.Remove("ManufacturerModel");
            }
            if (propertiesMap.ContainsKey("Beam"))
            {
                LedFixtureBeamType beam = LedFixtureBeamType.FromID(Convert.ToInt32(propertiesMap["Beam"]));
                if (beam == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.Beam = beam;
                }
                propertiesMap.Remove("Beam");
            }

            // The LedFixtureLampWattage key is preferred. Only when it is absent is LampWattage
            // read as a wattage-type id, and in that case the LampWattage key is not removed, so
            // the base import also receives it.
            if (!propertiesMap.ContainsKey("LedFixtureLampWattage"))
            {
                if (propertiesMap.ContainsKey("LampWattage"))
                {
                    LedFixtureLampWattageType ledFixtureLampWattage = LedFixtureLampWattageType.FromID(Convert.ToInt32(propertiesMap["LampWattage"]));
                    if (ledFixtureLampWattage == null)
                    {
                        correctFileData = false;
                    }
                    else
                    {
                        this.LedFixtureLampWattage = ledFixtureLampWattage;
                    }
                }
            }
            else
            {
                LedFixtureLampWattageType ledFixtureLampWattage = LedFixtureLampWattageType.FromID(Convert.ToInt32(propertiesMap["LedFixtureLampWattage"]));
                if (ledFixtureLampWattage == null)
                {
                    correctFileData = false;
                }
                else
                {
                    this.LedFixtureLampWattage = ledFixtureLampWattage;
                }
                propertiesMap.Remove("LedFixtureLampWattage");
            }

            // The base import runs last, on whatever keys remain.
            if (!base.InitializeFromCSVFile(propertiesMap))
            {
                correctFileData = false;
            }
            // The fixture is cached whatever the outcome, even when the data was marked incorrect.
            Cache.GetCache().Add(this);

            return correctFileData;
        }

        /// <summary>
        /// Reads the property named by propertyInfos[propertyIndex] through reflection on the
        /// runtime type, and turns catalogue records and option objects into their numeric ids. For
        /// example, a LedFixtureBeamType becomes its ID. The branch is chosen by the declared
        /// PropertyType in the passed array. Other types and null values pass through unchanged.
        /// </summary>
        internal override object GetFixturePropertyValue(PropertyInfo[] propertyInfos, int propertyIndex)
        {
            object resultValue = null;

            try
            {

                resultValue = this.GetType().GetProperty(propertyInfos[propertyIndex].Name).GetValue(this, null);

                if (resultValue != null)
                {
                    if (propertyInfos[propertyIndex].PropertyType == typeof(ModelInfo))
                    {
                        resultValue = (resultValue as ModelInfo).Id;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(ControlMethodInfo))
                    {
                        resultValue = (resultValue as ControlMethodInfo).ControlMethodInfoID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureInfo))
                    {
                        resultValue = (resultValue as LedFixtureInfo).Id;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(TrimOptionInfo))
                    {
                        resultValue = (resultValue as TrimOptionInfo).TrimOptionInfoID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureHangingOptionType))
                    {
                        resultValue = (resultValue as LedFixtureHangingOptionType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureCeilingThicknessType))
                    {
                        resultValue = (resultValue as LedFixtureCeilingThicknessType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureColorType))
                    {
                        resultValue = (resultValue as LedFixtureColorType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureLensType))
                    {
                        resultValue = (resultValue as LedFixtureLensType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureOptionType))
                    {
                        resultValue = (resultValue as LedFixtureOptionType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureColorTempType))
                    {
                        resultValue = (resultValue as LedFixtureColorTempType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureBeamType))
                    {
                        resultValue = (resultValue as LedFixtureBeamType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(LedFixtureLampWattageType))
                    {
                        resultValue = (resultValue as LedFixtureLampWattageType).ID;
                    }
                }
            }
            catch (TargetInvocationException targetInvocationException)
            {
                if (!(targetInvocationException.InnerException is InvalidLoadTypePropertyException))
                {
                    throw;
                }
            }
            return resultValue;
        }
     
        /// <summary>
        /// Central setter. It runs pre-validation, then handles each property in one of two ways.
        /// Options held in fields are stored and announced here. Dimensions held in shared records
        /// (Aperture, Flange, Series, Family, Housing, Size, TrimStyle, ControlMethod,
        /// LEDVoltageType) only trigger UpdateRestrictedDimension, which replaces the records. It
        /// returns the previous value, and unknown names go to the base.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation receives the proposed value before any field changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "ControlMethod":
                    oldValue = this.ControlMethod;
                    // Setting the current value is a no-op: no restriction pass runs and no events
                    // are raised. The same guard is used in every case below.
                    if (this.ControlMethod != (LedFixtureControlMethodType)propertyValue)
                    {
                        // UpdateRestrictedDimension chooses and stores a new ControlMethodInfo and
                        // raises ControlMethod and LEDVoltageType itself. Only the model-string
                        // notice is added here.
                        this.UpdateRestrictedDimension((LedFixtureControlMethodType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "ColorTemp":
                    oldValue = this.ColorTemp;
                    if (this.ColorTemp != (LedFixtureColorTempType)propertyValue)
                    {
                        // The field is assigned before the restriction pass. The filter query is
                        // given this fixture, so it sees the new colour temperature. The same
                        // order is used for the other field-held options.
                        this.colorTemp = (LedFixtureColorTempType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureColorTempType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ColorTemp");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "HangingOption":
                    oldValue = this.HangingOption;
                    if (this.hangingOption != (LedFixtureHangingOptionType)propertyValue)
                    {
                        this.hangingOption = (LedFixtureHangingOptionType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureHangingOptionType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("HangingOption");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "CeilingThickness":
                    oldValue = this.CeilingThickness;
                    if (this.CeilingThickness != (LedFixtureCeilingThicknessType)propertyValue)
                    {
                        this.ceilingThickness = (LedFixtureCeilingThicknessType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureCeilingThicknessType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("CeilingThickness");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Color":
                    oldValue = this.Color;
                    if (this.Color != (LedFixtureColorType)propertyValue)
                    {
                        this.color = (LedFixtureColorType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureColorType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("Color");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Lens":
                    oldValue = this.Lens;
                    if (this.Lens != (LedFixtureLensType)propertyValue)
                    {
                        this.lens = (LedFixtureLensType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureLensType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("Lens");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Options":
                    oldValue = this.Options;
                    if (this.Options != (LedFixtureOptionType)propertyValue)
                    {
                        this.options = (LedFixtureOptionType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureOptionType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("Options");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Aperture":
                    // No event is raised here. If the trim record changes, UpdateTrimOptionInfo
                    // raises Aperture and the other trim names once the new record is in place.
                    oldValue = this.Aperture;
                    if (this.Aperture != (LedFixtureApertureType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureApertureType)propertyValue);
                    }
                    break;

                case "Beam":
                    oldValue = this.Beam;
                    if (this.Beam != (LedFixtureBeamType)propertyValue)
                    {
                        this.beam = (LedFixtureBeamType)propertyValue;
                        this.UpdateRestrictedDimension((LedFixtureBeamType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("Beam");
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Flange":
                    oldValue = this.Flange;
                    if (this.Flange != (LedFixtureFlangeType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureFlangeType)propertyValue);
                    }
                    break;

                case "Series":
                    oldValue = this.Series;
                    if (this.Series != (LedFixtureSeriesType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureSeriesType)propertyValue);
                    }
                    break;

                case "TrimOptionInfo":
                    oldValue = this.TrimOptionInfo;
                    if (this.TrimOptionInfo != (TrimOptionInfo)propertyValue)
                    {
                        // The trim record is not stored. A LedFixtureInfo matching the trim's
                        // TrimOption and SizeType is chosen instead, keeping the current family
                        // and housing. The TrimOptionInfo getter reads from that LedFixtureInfo,
                        // so the effective trim is whatever GetValidLedFixtureInfo returns.
                        this.UpdateLedFixtureInfo(((TrimOptionInfo)propertyValue).TrimOption, this.LedFixtureInfo.Family, this.LedFixtureInfo.Housing, ((TrimOptionInfo)propertyValue).SizeType);
                    }
                    break;

                case "Family":
                    oldValue = this.Family;
                    if (this.Family != (LedFixtureFamilyType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureFamilyType)propertyValue);
                    }
                    break;
                
                case "Housing":
                    oldValue = this.Housing;
                    if (this.Housing != (LedFixtureHousingType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureHousingType)propertyValue);
                    }
                    break;

                case "Size":
                    oldValue = this.Size;
                    if (this.Size != (LedFixtureSizeType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureSizeType)propertyValue);
                    }
                    break;

                case "LEDVoltageType":
                    oldValue = this.LEDVoltageType;
                    if (this.LEDVoltageType != (LedFixtureVoltageType)propertyValue)
                    {
                        // The restriction pass looks up a ControlMethodInfo for the requested
                        // voltage with the current method and size. It also raises LEDVoltageType,
                        // so that name is announced twice.
                        this.UpdateRestrictedDimension((LedFixtureVoltageType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("LEDVoltageType");
                    }
                    break;

                case "LedFixtureLampWattage":
                    oldValue = this.LedFixtureLampWattage;
                    if (this.LedFixtureLampWattage != (LedFixtureLampWattageType)propertyValue)
					{
						// LampWattage receives the numeric ActualWattage: for example, a type with
						// ActualWattage 20 sets LampWattage to 20. This happens before the
						// restriction pass, and the wattage field is stored only after the pass.
						this.LampWattage = (uint)((LedFixtureLampWattageType)propertyValue).ActualWattage;
                        this.UpdateRestrictedDimension((LedFixtureLampWattageType)propertyValue);
                        this.ledFixtureLampWattage = (LedFixtureLampWattageType)propertyValue;

                        RaisePropertyChangeAndMarkDirty("LedFixtureLampWattage");
                    }
                    break;

                case "TrimStyle":
                    oldValue = this.TrimStyle;
                    if (this.TrimStyle != (LedFixtureTrimStyleType)propertyValue)
                    {
                        this.UpdateRestrictedDimension((LedFixtureTrimStyleType)propertyValue);
                    }
                    break;
                case "ControlMethodInfo":
                    // The record is stored directly, without the restriction pass. Unlike the
                    // ControlMethod path, the base Voltage and LoadType are left as they are.
                    oldValue = this.ControlMethodInfo;
                    if (this.ControlMethodInfo != (ControlMethodInfo)propertyValue)
                    {
                        this.controlMethodInfo = (ControlMethodInfo)propertyValue;

                        RaisePropertyChangeAndMarkDirty("ControlMethodInfo");
                        RaisePropertyChangeAndMarkDirty("ControlMethod");
                    }
                    break;

                default:
                    // For every other property the base does the work. The old and new values are
                    // compared as object references, and a difference raises a ManufacturerModel
                    // notice.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    if (oldValue != propertyValue)
                    {
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
            }
            
            return oldValue;
        }

        /// <summary>
        /// Copies each option through the target's setters, so every assignment runs rules and a
        /// restriction pass in this order, and an earlier value can be shifted by a later one. The
        /// record-level assignments near the end, TrimOptionInfo and then ControlMethodInfo, which
        /// is stored directly, bring the target's shared records in line with this fixture's.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The cast throws InvalidCastException if the target is not a LedFixture.
            LedFixture fixtureToCopy = (LedFixture)target;
           
            fixtureToCopy.ColorTemp = this.ColorTemp;
            fixtureToCopy.HangingOption = this.HangingOption;
            fixtureToCopy.CeilingThickness = this.CeilingThickness;
            fixtureToCopy.Color = this.Color;
            fixtureToCopy.Lens = this.Lens;
            fixtureToCopy.Options = this.Options;
            
            fixtureToCopy.Beam = this.Beam;

            fixtureToCopy.Aperture = this.Aperture;
            fixtureToCopy.Flange = this.Flange;
            fixtureToCopy.Series = this.Series;
            fixtureToCopy.TrimOptionInfo = this.TrimOptionInfo;
            fixtureToCopy.Family = this.Family;
            fixtureToCopy.Housing = this.Housing;
            fixtureToCopy.Size = this.Size;
            fixtureToCopy.LEDVoltageType = this.LEDVoltageType;
            fixtureToCopy.LedFixtureLampWattage = this.LedFixtureLampWattage;
            fixtureToCopy.TrimStyle = this.TrimStyle;
            fixtureToCopy.ControlMethod = this.ControlMethod;
            fixtureToCopy.ControlMethodInfo = this.ControlMethodInfo;
            
            // The base properties are copied after the LED-specific ones.
            base.CopySingleChildPropertyInternal(target);
        }


       
        /// <summary>
        /// Returns true only when the other object is a LedFixture whose every option equals this
        /// one's under == and the base comparison also agrees. Any other object type gives false,
        /// because the as-cast yields null.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            LedFixture clonedFixture = cloneDomainObject as LedFixture;
            bool isClone = false;
            if (clonedFixture != null && (clonedFixture.ColorTemp == this.ColorTemp) && (clonedFixture.HangingOption == this.HangingOption) && (clonedFixture.CeilingThickness == this.CeilingThickness) && (clonedFixture.Color == this.Color) && (clonedFixture.Lens == this.Lens) && (clonedFixture.Options == this.Options) && (clonedFixture.Beam == this.Beam) && (clonedFixture.controlMethodInfo == this.controlMethodInfo) && (clonedFixture.ControlMethod == this.ControlMethod) && (clonedFixture.Aperture == this.Aperture) && (clonedFixture.Flange == this.Flange) && (clonedFixture.Series == this.Series) && (clonedFixture.TrimOptionInfo == this.TrimOptionInfo) && (clonedFixture.Family == this.Family) && (clonedFixture.Housing == this.Housing) && (clonedFixture.Size == this.Size) && (clonedFixture.LEDVoltageType == this.LEDVoltageType) && (clonedFixture.LedFixtureLampWattage == this.LedFixtureLampWattage) && (clonedFixture.TrimStyle == this.TrimStyle) && base.IsCloneOfInternal(clonedFixture))
            {
                isClone = true;
            }
            return isClone;
        }

		#endregion

		#region Private Methods

		/// <summary>
		/// Starts from the first control method offered for the project's voltages, then overrides
		/// it per product type when that product's preferred method is on offer. If both product
		/// checks matched, the second one would win. The second branch also moves ledFixtureInfo to
		/// another family, so this must run after ledFixtureInfo is set. An empty offer list throws
		/// IndexOutOfRangeException.
		/// </summary>
		LedFixtureControlMethodType GetDefaultLedFixtureControlMethodType()
		{
			LedFixtureControlMethodType[] controlMethodTypeValues = LedFixtureControlMethodType.Values(Project.Fetch().GetAvailableVoltages());

			LedFixtureControlMethodType defultLedFixtureControlMethodType = controlMethodTypeValues[0];
			if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() && controlMethodTypeValues.Contains(LedFixtureControlMethodType.ForwardPhase))
			{
				defultLedFixtureControlMethodType = LedFixtureControlMethodType.ForwardPhase;
			}
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct() 
				&& controlMethodTypeValues.Contains(LedFixtureControlMethodType.Homeworks_Digital_Controller))
			{
				defultLedFixtureControlMethodType = LedFixtureControlMethodType.Homeworks_Digital_Controller;
				// Keeps the trim, housing and size, and switches only the family. This raises
				// change events while construction is still in progress.
				UpdateLedFixtureInfo(ledFixtureInfo.TrimOption, LedFixtureFamilyType.Finire_Warm_Dim, ledFixtureInfo.Housing, ledFixtureInfo.Size);
			}
			return defultLedFixtureControlMethodType;
		}
		/// <summary>
		/// Replaces the catalogue record with the one GetValidLedFixtureInfo returns for the four
		/// choices. It then announces the model string and the three values that are read from this
		/// record.
		/// </summary>
		private void UpdateLedFixtureInfo(LedFixtureTrimOptionType trimOption, LedFixtureFamilyType family, LedFixtureHousingType housing, LedFixtureSizeType size)
        {
            this.ledFixtureInfo = LedFixtureInfo.GetValidLedFixtureInfo(trimOption, family, housing, size);
            this.RaisePropertyChangeAndMarkDirty("ManufacturerModel");
            this.RaisePropertyChangeAndMarkDirty("Family");
            this.RaisePropertyChangeAndMarkDirty("Housing");
            this.RaisePropertyChangeAndMarkDirty("Size");
        }

        /// <summary>
        /// Assigns through the TrimOptionInfo property rather than a field. This re-enters
        /// SetPropertyInternal, whose TrimOptionInfo case swaps the whole LedFixtureInfo. The
        /// events below then announce the trim-derived values.
        /// </summary>
        private void UpdateTrimOptionInfo(LedFixtureTrimStyleType trimStyle, LedFixtureSeriesType series, LedFixtureFlangeType flange, LedFixtureApertureType aperture,LedFixtureSizeType sizeType)
        {
            this.TrimOptionInfo = TrimOptionInfo.GetValidTrimOptionInfo(trimStyle, series, flange, aperture, sizeType);
            this.RaisePropertyChangeAndMarkDirty("Aperture");
            this.RaisePropertyChangeAndMarkDirty("TrimStyle");
            this.RaisePropertyChangeAndMarkDirty("Flange");
            this.RaisePropertyChangeAndMarkDirty("Series");
        }

        /// <summary>
        /// Core of option consistency. It snapshots the nine record-held dimensions, overwrites the
        /// one being changed, then applies every forced change the filter data reports; forced
        /// changes to field-held options are written and announced at once. Finally, if the method,
        /// voltage or size moved, a new ControlMethodInfo is chosen. If a trim value or the size
        /// moved, a new trim and LedFixtureInfo are chosen; otherwise a family or housing change
        /// picks a new LedFixtureInfo.
        /// </summary>
        private void UpdateRestrictedDimension(LedFixtureDimension newRestrictedValue)
        {
            LedFixtureApertureType aperture = this.Aperture;
            LedFixtureFlangeType flange = this.Flange;
            LedFixtureFamilyType family = this.Family;
            LedFixtureControlMethodType controlMethod = this.ControlMethod;
            LedFixtureHousingType housing = this.Housing;
            LedFixtureSeriesType series = this.Series;
            LedFixtureSizeType size = this.Size;
            LedFixtureVoltageType voltage = this.LEDVoltageType;
            LedFixtureTrimStyleType trimStyle = this.TrimStyle;
            

            // Types are compared exactly with GetType(). Field-held options such as colour and
            // lens are not listed here because their callers store the field before calling this
            // method.
            if (newRestrictedValue.GetType() == typeof(LedFixtureTrimStyleType))
            {
                trimStyle = (LedFixtureTrimStyleType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureApertureType))
            {
                aperture = (LedFixtureApertureType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureControlMethodType))
            {
                controlMethod = (LedFixtureControlMethodType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureFamilyType))
            {
                family = (LedFixtureFamilyType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureFlangeType))
            {
                flange = (LedFixtureFlangeType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureHousingType))
            {
                housing = (LedFixtureHousingType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureSeriesType))
            {
                series = (LedFixtureSeriesType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureSizeType))
            {
                size = (LedFixtureSizeType)newRestrictedValue;
            }
            else if (newRestrictedValue.GetType() == typeof(LedFixtureVoltageType))
            {
                voltage = (LedFixtureVoltageType)newRestrictedValue;
            }

            // The query runs while the shared records are still in their old state. It returns
            // forced values keyed by dimension type; for example, choosing a new size might return
            // a different aperture, which is then folded into the local snapshot.
            IDictionary<LedFixtureDimensionType, LedFixtureDimension> listOfPropertiesNeedToBeChanged = Singleton<LedFixtureFilterInfoData>.Instance.GetListOfPropertiesNeedToBeChanged(newRestrictedValue, this, Project.Fetch().GetAvailableVoltages());
            if (listOfPropertiesNeedToBeChanged.Count != 0)
            {
                foreach (KeyValuePair<LedFixtureDimensionType, LedFixtureDimension> property in listOfPropertiesNeedToBeChanged)
                {
                    LedFixtureDimension value = property.Value;
                    Type dimension = value.GetType();
                    // This first chain handles record-held dimensions and wattage. The second
                    // chain below is a separate if, not an else, and handles the field-held
                    // options.
                    if (dimension == typeof(LedFixtureTrimStyleType))
                    {
                        trimStyle = (LedFixtureTrimStyleType)value;
                    }
                    else if (dimension == typeof(LedFixtureApertureType))
                    {
                        aperture = (LedFixtureApertureType)value;
                    }
                    else if (dimension == typeof(LedFixtureControlMethodType))
                    {
                        controlMethod = (LedFixtureControlMethodType)value;
                    }
                    else if (dimension == typeof(LedFixtureFamilyType))
                    {
                        family = (LedFixtureFamilyType)value;
                    }
                    else if (dimension == typeof(LedFixtureFlangeType))
                    {
                        flange = (LedFixtureFlangeType)value;
                    }
                    else if (dimension == typeof(LedFixtureHousingType))
                    {
                        housing = (LedFixtureHousingType)value;
                    }
                    else if (dimension == typeof(LedFixtureSeriesType))
                    {
                        series = (LedFixtureSeriesType)value;
                    }
                    else if (dimension == typeof(LedFixtureSizeType))
                    {
                        size = (LedFixtureSizeType)value;
                    }
                    else if (dimension == typeof(LedFixtureVoltageType))
                    {
                        voltage = (LedFixtureVoltageType)value;
                    }
                    else if (dimension == typeof(LedFixtureLampWattageType))
                    {
						// A forced wattage updates LampWattage, the field and the notice together,
						// just as the LedFixtureLampWattage setter does.
						this.LampWattage = (uint)((LedFixtureLampWattageType)value).ActualWattage;
                        this.ledFixtureLampWattage = (LedFixtureLampWattageType)value;
                        this.RaisePropertyChangeAndMarkDirty("LedFixtureLampWattage");
                    }

                    // Field-held options are written straight to their fields here, with no nested
                    // restriction pass, so one forced change cannot start another.
                    if (dimension == typeof(LedFixtureCeilingThicknessType))
                    {
                        this.ceilingThickness = (LedFixtureCeilingThicknessType)value;
                        this.RaisePropertyChangeAndMarkDirty("CeilingThickness");
                    }
                    else if (dimension == typeof(LedFixtureColorTempType))
                    {
                        this.colorTemp = (LedFixtureColorTempType)value;
                        this.RaisePropertyChangeAndMarkDirty("ColorTemp");
                    }
                    else if (dimension == typeof(LedFixtureColorType))
                    {
                        this.color = (LedFixtureColorType)value;
                        this.RaisePropertyChangeAndMarkDirty("Color");
                    }
                    else if (dimension == typeof(LedFixtureHangingOptionType))
                    {
                        this.hangingOption = (LedFixtureHangingOptionType)value;
                        this.RaisePropertyChangeAndMarkDirty("HangingOption");
                    }
                    else if (dimension == typeof(LedFixtureLensType))
                    {
                        this.lens = (LedFixtureLensType)value;
                        this.RaisePropertyChangeAndMarkDirty("Lens");
                    }
                    else if (dimension == typeof(LedFixtureOptionType))
                    {
                        this.options = (LedFixtureOptionType)value;
                        this.RaisePropertyChangeAndMarkDirty("Options");
                    }
                    else if (dimension == typeof(LedFixtureBeamType))
                    {
                        this.beam = (LedFixtureBeamType)value;
                        this.RaisePropertyChangeAndMarkDirty("Beam");
                    }
                }
            }

            // The live record values are compared with the snapshot. A change forced by the
            // filter, such as a new voltage, therefore triggers a new ControlMethodInfo even when
            // the caller changed only the beam.
            if (this.ControlMethod != controlMethod || this.LEDVoltageType != voltage || this.Size != size)
            {
                ControlMethodInfo validControlMethodInfo = ControlMethodInfo.GetValidControlMethodInfo(voltage, controlMethod, size);
                // LoadType and Voltage on the base class are refreshed from the new record, so the
                // LoadType- and Voltage-keyed rules see the new wiring.
                this.LoadType = validControlMethodInfo.LoadType;
                this.controlMethodInfo = validControlMethodInfo;

                this.Voltage = validControlMethodInfo.Voltage;
                RaisePropertyChangeAndMarkDirty("LEDVoltageType");
                RaisePropertyChangeAndMarkDirty("ControlMethod");
            }

            // Size appears in both conditions. A size change re-resolves the trim and, through the
            // TrimOptionInfo setter, the LedFixtureInfo with the new size. In that branch the
            // family and housing kept are the current ones; only the else branch applies a family
            // or housing change.
            if (this.TrimStyle != trimStyle || this.Series != series || this.Flange != flange || this.Aperture != aperture || this.Size != size)
            {
                this.UpdateTrimOptionInfo(trimStyle, series, flange, aperture, size);
            }
            else
            {
                if (this.Family != family || this.Housing != housing)
                {
                    this.UpdateLedFixtureInfo(this.TrimOption, family, housing, size);
                }
            }
        }

        /// <summary>
        /// Returns true when any of the seventeen current choices is no longer valid for the
        /// configured product. A single invalid choice is enough, and GetLedFixtureDimensionValue
        /// then reports every value as not allowed.
        /// </summary>
        private bool IsObsoleteLedFixture()
        {
            return !this.Family.IsValidForCurrentProduct || !this.Series.IsValidForCurrentProduct ||
                          !this.Flange.IsValidForCurrentProduct || !this.Size.IsValidForCurrentProduct ||
                          !this.Aperture.IsValidForCurrentProduct || !this.Housing.IsValidForCurrentProduct ||
                          !this.ColorTemp.IsValidForCurrentProduct || !this.Beam.IsValidForCurrentProduct ||
                          !this.ControlMethod.IsValidForCurrentProduct || !this.HangingOption.IsValidForCurrentProduct ||
                          !this.CeilingThickness.IsValidForCurrentProduct || !this.Color.IsValidForCurrentProduct ||
                          !this.Lens.IsValidForCurrentProduct || !this.Options.IsValidForCurrentProduct ||
                          !this.LEDVoltageType.IsValidForCurrentProduct || !this.LedFixtureLampWattage.IsValidForCurrentProduct ||
                          !this.TrimStyle.IsValidForCurrentProduct;
            
        }


        #endregion
        /// <summary>
        /// Returns a curve id only for the LED switched-dimmer load type combined with this family,
        /// and then only for two colour temperatures. Every other combination returns null.
        /// </summary>
        public override int? SpecialDimCurveId()
        {
            int? dimCurveId=null;
            if(this.LoadType == LoadType.LED_Sw_Dimmer && this.Family == LedFixtureFamilyType.Finire_Warm_Dim)
            {
                if(this.ColorTemp == LedFixtureColorTempType.K2700)
                {
                    dimCurveId = 2;
                } 
                else if(this.ColorTemp == LedFixtureColorTempType.K3000)
                {
                    dimCurveId = 3;
                }
                
            }
            return dimCurveId;
        }
        #region Protected Methods

        /// <summary>
        /// Writes each option as its numeric id into two column sets, the plain names and the
        /// _Processor names, with identical values. It then has the other fixture kinds write their
        /// null properties.
        /// </summary>
        protected override void WriteCustomFixtureSpecificProperties(IWriter writer)
        {
            writer.Write("ColorTempTypeID", (uint)ColorTemp.ID);
            writer.Write("HangingOptionTypeID", (uint)HangingOption.ID);
            writer.Write("CeilingThicknessTypeID", (uint)CeilingThickness.ID);
            writer.Write("ColorTypeID", (uint)Color.ID);
            writer.Write("LensTypeID", (uint)Lens.ID);
            writer.Write("OptionsTypeID", (uint)Options.ID);
            writer.Write("LedFixtureInfoID", LedFixtureInfo.Id);
            writer.Write("ControlMethodInfoID", ControlMethodInfo.ControlMethodInfoID);
            // Beam and wattage ids are written without the uint cast used for the options above.
            writer.Write("BeamID", this.Beam.ID);
            writer.Write("LedFixtureLampWattageID", this.LedFixtureLampWattage.ID);

            writer.Write("ColorTempTypeID_Processor", (uint)ColorTemp.ID);
            writer.Write("HangingOptionTypeID_Processor", (uint)HangingOption.ID);
            writer.Write("CeilingThicknessTypeID_Processor", (uint)CeilingThickness.ID);
            writer.Write("ColorTypeID_Processor", (uint)Color.ID);
            writer.Write("LensTypeID_Processor", (uint)Lens.ID);
            writer.Write("OptionsTypeID_Processor", (uint)Options.ID);
            writer.Write("LedFixtureInfoID_Processor", LedFixtureInfo.Id);
            writer.Write("ControlMethodInfoID_Processor", ControlMethodInfo.ControlMethodInfoID);
            writer.Write("BeamID_Processor", this.Beam.ID);
            writer.Write("LedFixtureLampWattageID_Processor", this.LedFixtureLampWattage.ID);

            BelridorFixture.WriteNullProperties(writer);
            EcosystemEmbeddedFixture.WriteNullProperties(writer);
            LedClassicFixture.WriteNullProperties(writer);
            LSIFixture.WriteNullProperties(writer);
        }

		/// <summary>
		/// Called by the other fixture kinds when they save. It writes zero to every plain LED
		/// column; the _Processor columns are not written here.
		/// </summary>
		internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("ColorTempTypeID", 0U);
            writer.Write("HangingOptionTypeID", 0U);
            writer.Write("CeilingThicknessTypeID", 0U);
            writer.Write("ColorTypeID", 0U);
            writer.Write("LensTypeID", 0U);
            writer.Write("OptionsTypeID", 0U);
            writer.Write("LedFixtureInfoID", 0U);
            writer.Write("ControlMethodInfoID", 0U);
            writer.Write("BeamID", 0U);
            writer.Write("LedFixtureLampWattageID", 0U);
        }

        #endregion

        #region Static Fields and Constants

        /// <summary>
        /// Defines the order in which dimensions are offered, shared by all fixtures and returned
        /// by LedFixtureDimensionDefinitions. Static field initialisers run before the static
        /// constructor body, so the array is ready before any rule is registered.
        /// </summary>
        private static readonly LedFixtureDimensionDefinition[] ledFixtureDimensionDefinitions =
                { LedFixtureDimensionDefinition.Family,
                  LedFixtureDimensionDefinition.Series,
                  LedFixtureDimensionDefinition.Flange,                  
                  LedFixtureDimensionDefinition.Size,
                  LedFixtureDimensionDefinition.Aperture,
                  LedFixtureDimensionDefinition.Housing,
                  LedFixtureDimensionDefinition.ColorTemp,
                  LedFixtureDimensionDefinition.Beam,
                  LedFixtureDimensionDefinition.ControlMethod,
                  LedFixtureDimensionDefinition.HangingOptions,
                  LedFixtureDimensionDefinition.CeilingThickness,
                  LedFixtureDimensionDefinition.Color,
                  LedFixtureDimensionDefinition.Lens,
                  LedFixtureDimensionDefinition.Options,
                  LedFixtureDimensionDefinition.Voltage,
                  LedFixtureDimensionDefinition.Wattage,
                  LedFixtureDimensionDefinition.TrimStyle};
        #endregion
    }
}
