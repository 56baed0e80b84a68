/*
 * Models an LED fixture whose dimensions (family, type, load type, size, wattage, colour
 * temperature, shield, options, controller and mounting) must form a combination that
 * FixtureFilterInfoData knows. The static constructor registers validation and business rules,
 * keyed either by a property name or by AssignItemCommand. Every public setter calls SetProperty
 * with its own name, and SetPropertyInternal handles that name: it pre-validates, stores the new
 * value and then calls UpdateDependantDimensions, which applies through UpdateDimension whatever
 * dependent dimensions the filter reports as affected. GetFixtureDimensions and Matches give the
 * current combination to the base class and to the model-code builder. Instances are loaded
 * through FetchInternal, which checks pending deletes and the cache, are saved through
 * WriteCustomFixtureSpecificProperties, and are rebuilt from CSV by gathering the parsed
 * dimensions and applying them only when the whole combination is valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// The three private dimension fields below, together with the FixtureSize, FixtureOptions,
	/// LoadType and FixtureControllerModelInfo values that are not declared in this class, form the
	/// state that GetFixtureDimensions reports.
	/// </summary>
	public class LSIFixture : Fixture
	{
		#region Fields
		
		/// <summary>
		/// Written directly, without SetProperty, by the constructor, the database load and
		/// UpdateDimension; only the public ColorTemperature setter goes through pre-validation.
		/// </summary>
		private ColorTemperatureType colorTemperature;
		private FixtureShieldType shield;
		/// <summary>
		/// Bit flags. GetManufacturerModel, SupportsALCR and IsAlwaysEmergency test single flags
		/// with a bitwise AND, and the CSV import ORs comma-separated flag names into this field.
		/// </summary>
		private LSIOptionType optionTypes;
        /// <summary>
        /// Stays null after a database load, because InitializeFromDatabase never sets it. The
        /// Wattage getter then derives it from family, size and LampWattage on first read.
        /// </summary>
        private FixtureWattageType fixtureWattageType;

		#endregion Fields

		#region Static ctor

		#region Static Ctor
		/// <summary>
		/// Runs once before the type is first used, so every rule is registered before any
		/// LSIFixture can be validated. Rules registered with a property name use the same name
		/// that SetPropertyInternal passes to PreValidate, so each rule is tied to the setter of
		/// that name.
		/// </summary>
		static LSIFixture()
		{
			UserdefinedFixtureOrFixtureGroupNameUnique.Create(
				typeof(LSIFixture),
				"Name",
				I18NStringKey.UserdefinedFixtureNameNotUnique);

			// The pattern '^.{0,15}$' limits a name to 0 through 15 characters on one line: a
			// 15-character name passes and a 16-character name fails.
			StringValidationRules.Create(typeof(LSIFixture),
				"Name",
				I18NStringKey.FixtureNameLengthInvalid,
				"^.{0,15}$");
            StringValidationRules.Create(typeof(LSIFixture),
                "Notes",
                I18NStringKey.NotesLengthInvalid,
                "^.{0,512}$");
            StringValidationRules.Create(typeof(LSIFixture),
                "FixtureDescription",
                I18NStringKey.FixtureDescriptionLengthInvalid,
                "^.{0,100}$");
            // Allows any number of word characters, punctuation, whitespace and symbol characters,
            // so control characters make the description fail.
            StringValidationRules.Create(typeof(LSIFixture),
                "FixtureDescription",
                I18NStringKey.FixtureDescriptionFormatInvalid,
                @"^[\w\p{P}\s\p{S}]*$");
            // Rejects leading or trailing whitespace: 'Lamp' and 'L' pass, while ' Lamp' and 'Lamp
            // ' fail because neither alternative can match their first or last character.
            StringValidationRules.Create(typeof(LSIFixture),
                "FixtureDescription",
                I18NStringKey.FixtureDescriptionInvalidText,
                @"^\S.*\S$|^\S$|^$");

            // The same rule type is registered under several property names, so a change to size,
            // wattage, family or fixture type, each of which can alter wiring compatibility, is
            // checked the same way.
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
				"Size",
				I18NStringKey.MergeLoadIncompatible_Type);

			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
				"Wattage",
				I18NStringKey.MergeLoadIncompatible_Type);

			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
				"Family",
				I18NStringKey.MergeLoadIncompatible_Type);

			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
				"FixtureType",
				I18NStringKey.MergeLoadIncompatible_Type);

			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
				"Family",
				I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
				"Size",
				I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
				"Wattage",
				I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
				"FixtureType",
				I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

			IsSensorCompatibleToNonEcoDevice.Create(typeof(LSIFixture),
				"OptionTypes",
				I18NStringKey.Error_EcoRoomSensorAssigned);

			NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LSIFixture),
				"OptionTypes",
				I18NStringKey.EmergencyNonEmergencyAssignedAcrossSwitchLegsNotSupported);

            // Options, FixtureLoadType and LoadType each get the same set of load, link and
            // switch-leg rules, because a change to any one of them can change the kind of load
            // the fixture presents.
            MaxNumOfLoadsPerLinkRule.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.MaxNumberOfZones);

            MaxNumOfLoadsPerLinkRule.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.MaxNumberOfZones);

            MaxNumOfLoadsPerLinkRule.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.MaxNumberOfZones);

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.SwitchleggedValidLoadError);

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.SwitchleggedValidLoadError);

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.SwitchleggedValidLoadError);

            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC);

            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC);

            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC);

            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.Error_LSI_FiXTURE_CURRENT_PRODUCT_TYPE_NOT_VALID_FOR_LOAD_ASSIGNMENT);

            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.Error_LSI_FiXTURE_CURRENT_PRODUCT_TYPE_NOT_VALID_FOR_LOAD_ASSIGNMENT);

            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.Error_LSI_FiXTURE_CURRENT_PRODUCT_TYPE_NOT_VALID_FOR_LOAD_ASSIGNMENT);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LSIFixture),
               "Options",
               I18NStringKey.FieldTaggedLoadExceedsDeviceConfigurationLimit);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.FieldTaggedLoadExceedsDeviceConfigurationLimit);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.FieldTaggedLoadExceedsDeviceConfigurationLimit);

            LUTELICompatibleDeviceRule.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.WarningLumarkFramenotCompatibleWithLutelliDevice);

            LUTELICompatibleDeviceRule.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.WarningLumarkFramenotCompatibleWithLutelliDevice);

            LUTELICompatibleDeviceRule.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.WarningLumarkFramenotCompatibleWithLutelliDevice);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.Error_EcoRoomSensorAssigned);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.Error_EcoRoomSensorAssigned);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.Error_EcoRoomSensorAssigned);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.EmergencyNonEmergencyAssignedAcrossSwitchLegsNotSupported);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.EmergencyNonEmergencyAssignedAcrossSwitchLegsNotSupported);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.EmergencyNonEmergencyAssignedAcrossSwitchLegsNotSupported);

            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.MergeLoadIncompatible_Type);

            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.MergeLoadIncompatible_Type);

            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.MergeLoadIncompatible_Type);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
				"Options",
				I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
               "FixtureLoadType",
               I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.Warning_Load_To_Be_Unassigned);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.Warning_Load_To_Be_Unassigned);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.Warning_Load_To_Be_Unassigned);
            //Below businessrules are no more receiving update for set property, as linking pcf preloads of same model number does not trigger set property, instead internally it's calling initialisefromcsv. forcefully calling these 
            //validations inside lsifixture class
            MaxNumberOfSwitchLegOnZone.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.MaxSwitchLegsInZoneReached);

            MaxNumberOfSwitchLegOnZone.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.MaxSwitchLegsInZoneReached);

            MaxNumberOfSwitchLegOnZone.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.MaxSwitchLegsInZoneReached);

            MaxAssignedZoneCountOnLink.Create(typeof(LSIFixture),
                "Options",
                I18NStringKey.Warning_Load_To_Be_Unassigned);

            MaxAssignedZoneCountOnLink.Create(typeof(LSIFixture),
                "FixtureLoadType",
                I18NStringKey.Warning_Load_To_Be_Unassigned);

            MaxAssignedZoneCountOnLink.Create(typeof(LSIFixture),
                "LoadType",
                I18NStringKey.GX_maxAssignedZoneLimitExceeded);

            //AssignItemCommand rules with external validations
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.Warning_Load_To_Be_Unassigned);

            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC);

            MaxNumOfLoadsPerLinkRule.Create(typeof(Commands.AssignItemCommand),
                typeof(LSIFixture),
                I18NStringKey.MaxNumberOfZones);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.Error_EcoRoomSensorAssigned);

            LUTELICompatibleDeviceRule.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.WarningLumarkFramenotCompatibleWithLutelliDevice);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.EmergencyNonEmergencyAssignedAcrossSwitchLegsNotSupported);

            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(LSIFixture), typeof(Commands.AssignItemCommand));

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(LSIFixture),
               typeof(Commands.AssignItemCommand),
               I18NStringKey.FieldTaggedLoadExceedsDeviceConfigurationLimit);

            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.Error_FixturePropertyChange_IncompatibleWithAssignedSwitchLegs);

            ZoneCompatibleToRemoteMaestro.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.Warning_OnlyRemote2ScneMaestroCanBeAssignedToTechProductCompatibleLoad);

            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(LSIFixture),
                typeof(Commands.AssignItemCommand),
                I18NStringKey.Warning_FixtureAssignmentIncompatible);

            //BallstTotalCount Fixturecount external validation
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(LSIFixture), "FixtureController", I18NStringKey.GX_BallastCountOutOfRangeForPFCLoads);
            // FixtureController and FixtureControllerModelInfo are both keyed, so a change that
            // arrives under either property name is checked against the ballast-count rule.
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(LSIFixture), "FixtureControllerModelInfo", I18NStringKey.GX_BallastCountOutOfRangeForPFCLoads);
            //ReplaceFixtureController
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LSIFixture), "FixtureController", I18NStringKey.Warning_ReplaceController_Load_To_Be_Unassigned);

            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LSIFixture), "FixtureControllerModelInfo", I18NStringKey.Warning_ReplaceController_Load_To_Be_Unassigned);
        }
        #endregion
        #endregion

        #region Ctor

        /// <summary>
        /// Bare constructor for loading. It sets only the object type and leaves every dimension
        /// unset, so DBFetch or InitializeFromDatabase must follow it, as FetchInternal does.
        /// </summary>
        internal LSIFixture(ObjectType objectType)
		{
			ObjectType = objectType;
		}

		/// <summary>
		/// Builds a new fixture with a valid default combination. It takes the first available
		/// family for the object type, asks FixtureFilterInfoData for a solution that starts from
		/// the default parameters, and copies one dimension of each kind from that solution. Each
		/// First call throws if the solution has no dimension of the kind it looks for.
		/// </summary>
		private LSIFixture(
			ObjectType objectType,
			string name,
			ProjectDomainObjectBase belridorParent)
			: base(objectType, name, belridorParent)
		{
			// The FixtureInfo whose family equals the first available family becomes this
			// fixture's info and is passed to the solution lookup below.
			fixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Family == Fixture.GetAvailableFamilies(objectType).First());

			//use LED Driver to get default FixtureParameters for TRI Family
			Dictionary<FixtureDimensionType, FixtureDimension> fixtureParameters = GetDefaultFixtureParameters();

			// The solution is a list of FixtureDimension objects; each of the following lines
			// picks the first one of a given kind by testing its runtime type.
			List<FixtureDimension> fixtureDimensions = FixtureFilterInfoData.Instance.GetFixtureFilterInfoSolution(
                fixtureInfo, fixtureParameters,
				Fixture.GetAvailableFamilies(objectType).First()).ToList();

			// LoadType and FixtureSize hold numeric IDs, so the ID of the chosen dimension is
			// stored, not the object.
			LoadType = (LoadType)fixtureDimensions.First(dimension => dimension is FixtureLoadType).ID;
			FixtureSize = fixtureDimensions.First(dimension => dimension is FixtureSize).ID;
            fixtureWattageType = (FixtureWattageType)fixtureDimensions.First(dimension => dimension is FixtureWattageType);
            // LampWattage is looked up from family, size and wattage type rather than chosen, so
            // this line must come after fixtureWattageType and FixtureSize are assigned.
            LampWattage = (uint)FixtureFilterInfoData.Instance.GetLSIFixtureWattage(fixtureInfo.Family, Belridor.Gulliver.InfoObjects.ModelInfo.FixtureSize.FromID(this.FixtureSize), fixtureWattageType );
			// Colour temperature is fixed here instead of being taken from the solution.
			colorTemperature = ColorTemperatureType.ThreeThousandKelvin;
			shield = (FixtureShieldType)fixtureDimensions.First(dimension => dimension is FixtureShieldType);
			FixtureOptions = (FixtureOptions)fixtureDimensions.First(dimension => dimension is FixtureOptions);
			// Assigned through the public setter, unlike the fields above; the line after it
			// copies the same controller into DefaultControls of the current load-type properties.
			this.FixtureController = (FixtureDefaultControls)fixtureDimensions.First(dimension => dimension is FixtureDefaultControls);
			((LightingLoadTypeProperties)this.CurrentLoadTypeProperties).DefaultControls = this.FixtureController;
			FixtureMountingType = FixtureMountingType.Standard;
			// New fixtures start with the SR1Emergency flag set, which makes SupportsALCR false
			// and IsAlwaysEmergency true.
			optionTypes = LSIOptionType.SR1Emergency;

			// If the project's LSI-compatible voltage mask contains every bit of the location's
			// most common voltage, that voltage is used, otherwise the project's alternate
			// voltage. Example: mask 0b011 and common 0b100 give 0b011 & 0b100 = 0, which differs
			// from 0b100, so the alternate voltage is taken.
			Project project = Project.Fetch();
			if ((project.CompatibleVoltagesForLSIFixtures & project.SelectedLocationMostCommonVoltage) != project.SelectedLocationMostCommonVoltage)
				this.voltage = project.AlternateVoltage;
			else
				this.Voltage = project.SelectedLocationMostCommonVoltage;
		}

		/// <summary>
		/// The seed always uses the TRI family's FixtureInfo, whatever family the fixture ends up
		/// with. It has no Shield entry, so the solution lookup picks the shield.
		/// </summary>
		private Dictionary<FixtureDimensionType, FixtureDimension> GetDefaultFixtureParameters()
		{
			FixtureInfo fi = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Family == FixtureFamily.TRI);
			return new Dictionary<FixtureDimensionType, FixtureDimension>()
				   {
					   {FixtureDimensionType.Family,fi.Family},
					   {FixtureDimensionType.Type,fi.FixtureType},
					   {FixtureDimensionType.Size, Belridor.Gulliver.InfoObjects.ModelInfo.FixtureSize.TwoXTwoFeet},
					   {FixtureDimensionType.InputLoadType, FixtureWattageType.LowWatt},
					   {FixtureDimensionType.ColorTemperature, ColorTemperatureType.ThreeThousandKelvin},
					   {FixtureDimensionType.Options, FixtureOptions.Driver0_10},
					   {FixtureDimensionType.FixtureControlType, FixtureDefaultControls.None},
					   {FixtureDimensionType.LoadType, FixtureLoadType.LEDEcosystem},
					   {FixtureDimensionType.MountingType,FixtureMountingType.Standard}
				   };
		}

		#endregion

		#region Properties

		#region ObjectType

		/// <summary>
		/// Sealed, so subclasses cannot change how the object type is stored; the protected setter
		/// is used by the internal constructor.
		/// </summary>
		[Exportable]
		public sealed override ObjectType ObjectType
		{
			get
			{
				return base.ObjectType;
			}
			protected set
			{
				base.ObjectType = value;
			}
		}

		#endregion ObjectType

		/// <summary>
		/// Not stored on its own: the value is rebuilt from the numeric LoadType on every read, so
		/// LoadType is the single source of both.
		/// </summary>
		public FixtureLoadType FixtureLoadType
		{
			get { return FixtureLoadType.FromID(Convert.ToInt32(LoadType)); }
			set { SetProperty("FixtureLoadType", value); }
		}

		/// <summary>
		/// Computed on first read and cached in availableIntegratedControls; later reads reuse it,
		/// and this class never resets it. Only fixtures whose current load-type properties are LED
		/// get a real controller list; any other type gets an empty dictionary.
		/// </summary>
		public override Dictionary<ModelInfo, String> AvailableIntegratedControls
		{
			get
			{
				if (null == availableIntegratedControls)
				{
					if (this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.LED)
					{
						// Zone parameters derived from this fixture decide which integrated
						// colour-tunable controllers count as compatible; SetFixtureController
						// picks its model info from these keys.
						ZoneParameters zoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(this);
						availableIntegratedControls = FixtureControllerCalculator.GetCalculator().GetCompatibleFixtureControllers(zoneParameters, FixtureControllerType.IntegratedColorTunableController);
					}
					else
						availableIntegratedControls = new Dictionary<ModelInfo, string>();
				}
				return availableIntegratedControls;
			}
		}

		#region Size

		/// <summary>
		/// Wraps the numeric FixtureSize ID; setting the value goes through SetProperty, so the
		/// rules registered under 'Size' run and dependent dimensions are updated.
		/// </summary>
		public FixtureSize Size
		{
			get
			{
				return Belridor.Gulliver.InfoObjects.ModelInfo.FixtureSize.FromID(FixtureSize);
			}
			set
			{
				SetProperty("Size", value);
			}
		}

		#endregion Size

		#region Wattage

		/// <summary>
		/// Reads the cached wattage type. If the cache is empty, as after a database load, the type
		/// is found by reverse lookup: the wattage type whose wattage for this family and size
		/// equals LampWattage.
		/// </summary>
		public FixtureWattageType Wattage
		{
			get
			{
				if (null == fixtureWattageType)
				{
					fixtureWattageType = FixtureWattageType.FromID(FixtureFilterInfoData.Instance.GetLSIFixtureWattage(this.Family, this.Size, this.LampWattage));
				}
				return fixtureWattageType;
			}
			set
			{
				SetProperty("Wattage", value);
			}
		}

		#endregion Wattage

		#region ColorTemperature

		/// <summary>
		/// The value is kept in colorTemperature; setting it goes through SetProperty under the
		/// 'ColorTemperature' name.
		/// </summary>
		[Exportable]
		public ColorTemperatureType ColorTemperature
		{
			get
			{
				return colorTemperature;
			}
			set
			{
				SetProperty("ColorTemperature", value);
			}
		}

		#endregion ColorTemperature

		#region OptionTypes

		/// <summary>
		/// Holds the flag combination; setting it goes through SetProperty, so the sensor and
		/// emergency rules registered under 'OptionTypes' run.
		/// </summary>
		[Exportable]
		public LSIOptionType OptionTypes
		{
            get { return optionTypes; }
            set
			{
                SetProperty("OptionTypes", value);
            }
		}

		#endregion OptionTypes

		#region Shield

		[Exportable]
		public FixtureShieldType Shield
		{
			get
			{
				return shield;
			}
			set
			{
				SetProperty("Shield", value);
			}
		}

		#endregion Shield

		#region Options

		/// <summary>
		/// Public face of the FixtureOptions value. 'Options' is also the key under which most of
		/// the load and switch-leg rules are registered.
		/// </summary>
		[Exportable]
		public FixtureOptions Options
		{
			get
			{
				return FixtureOptions;
			}
			set
			{
				SetProperty("Options", value);
			}
		}

		#endregion Options

        #region FixtureType

        /// <summary>
        /// Read from the current FixtureInfo. Setting it makes SetPropertyInternal replace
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

        #endregion FixtureType

        #region FixtureModelInfo

        /// <summary>
        /// Comes from the current FixtureInfo, so it changes whenever family or fixture type
        /// replaces that info.
        /// </summary>
        public ModelInfo ModelInfo
        {
            get
            {
                return FixtureInfo.ModelInfo;
            }
        }
        #endregion

        #region ManufacturerModel
        /// <summary>
        /// Rebuilt on every read and never stored, so it always reflects the current dimensions;
        /// the setters raise change notifications for it so that listeners read it again.
        /// </summary>
        [Exportable]
		public override String ManufacturerModel
		{
			get
			{
				return GetManufacturerModel();
			}
		}
		#endregion ManufacturerModel

		#region FixtureController

		/// <summary>
		/// Derived from FixtureControllerModelInfo: a null model info is mapped to ID 0 before
		/// FromModelInfoID is called.
		/// </summary>
		[Exportable]
		public FixtureDefaultControls FixtureController
		{
			get
			{
				return FixtureDefaultControls.FromModelInfoID((uint)(FixtureControllerModelInfo != null ? FixtureControllerModelInfo.Id : 0));
			}
			set
			{
				SetProperty("FixtureController", value);
			}
		}

        #endregion FixtureController

        #region Overridden Properties
        internal override bool SupportsALCR
        {
            get
            {
                // True whenever SR1Emergency is among the set flags, even when other flags are set
                // as well.
                if( (OptionTypes & LSIOptionType.SR1Emergency)== LSIOptionType.SR1Emergency )
                {
                    // If it is SR1 Emergency, It should not support ALCR
                    return false;
                }

                return base.SupportsALCR;
            }
        }

        internal override bool IsAlwaysEmergency
        {
            get
            {
                // The same flag test as SupportsALCR, so these two overrides always change
                // together when SR1Emergency is toggled.
                if((OptionTypes & LSIOptionType.SR1Emergency) == LSIOptionType.SR1Emergency)
                {
                    // If it is SR1 Emergency, This is like Always Emergency.
                    return true;
                }

                return base.IsAlwaysEmergency;
            }
        }
        #endregion Overridden Properties

        #region Family

        /// <summary>
        /// Read from the current FixtureInfo. Setting it makes SetPropertyInternal swap the info
        /// and every dimension that depends on it.
        /// </summary>
        public FixtureFamily Family
        {
            get
            {
                return FixtureInfo.Family;
            }
            set
            {
                SetProperty("Family", value);
            }
        }

        #endregion Family

        #endregion Properties

        #region Methods

        /// <summary>
        /// Order matters here. A pending delete wins over the cache, and a cache hit returns the
        /// existing instance without using the reader, so one id keeps mapping to one object. On a
        /// miss, the row is fetched by id when no reader is given; otherwise the reader's current
        /// row is used, and InitializeFromDatabase then adds the object to the cache.
        /// </summary>
        private static LSIFixture FetchInternal(uint id, IBelridorDataReader reader)
		{
			// Returns null for an id that is marked for deletion, even if an instance for it is
			// still cached.
			if (DeleteManager.IsContained(ObjectType.LSIFixture, id)) return null;

			LSIFixture newObject = Cache.GetCache().Get(ObjectType.LSIFixture, id) as LSIFixture;
			if (newObject == null)
			{
				newObject = new LSIFixture(ObjectType.LSIFixture);
				if ( reader == null )
				{
					newObject.DBFetch(id);
				}
				else
				{
					newObject.InitializeFromDatabase(reader);
				}
			}

			return DomainObjectBase.ValidateAndReturn<LSIFixture>(newObject);
		}

        internal static LSIFixture Create(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
        {
            return new LSIFixture(objectType, name, belridorParent);
        }

        /// <summary>
        /// Reads the FixtureID column of the current row, which is the id that FetchInternal uses
        /// for its cache lookup.
        /// </summary>
        public static uint GetLSIFixtureIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("FixtureID").Value;
        }
        /// <summary>
        /// Used while walking a result set: the id comes from the current row, and the row's other
        /// columns are read only when no cached instance exists.
        /// </summary>
        internal static LSIFixture CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetLSIFixtureIdFromReader(reader), reader);
        }

        public static Fixture Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

		/// <summary>
		/// Base columns are read first, then this class's columns with events suppressed, so these
		/// assignments raise no notifications. MarkOld also runs while events are still suppressed.
		/// fixtureWattageType is not read here; the Wattage getter derives it later.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);
			SuppressEvent = true;
            fixtureInfo = FixtureInfo.Fetch(reader.GetNotNullUInt32("FixtureInfoID"));
			colorTemperature = ColorTemperatureType.FromID(reader.GetNotNullInt32("LSIColorTemperatureID"));
			shield = FixtureShieldType.FromID(reader.GetNotNullInt32("ShieldID"));
			// Stored as an integer and cast back to flags, mirroring the uint written in
			// WriteCustomFixtureSpecificProperties.
			optionTypes = (LSIOptionType)reader.GetNotNullInt32("OptionTypes");
			MarkOld();
			SuppressEvent = false;
			Cache.GetCache().Add(this);
		}

		/// <summary>
		/// Asks FixtureFilterInfoData for the code template of the current dimensions, then fills
		/// the placeholder with the name of every option flag that is set, each followed by a
		/// space. Example: with SR1Emergency as the only set flag among PossibleOptionTypes, the
		/// placeholder becomes 'SR1Emergency '.
		/// </summary>
		private String GetManufacturerModel()
		{
			String manufacturerModel = String.Empty;
			Dictionary<FixtureDimensionType, FixtureDimension> fixtureParameters = GetFixtureDimensions();

			manufacturerModel = FixtureFilterInfoData.Instance.GetManufacturerModel(this.FixtureInfo, fixtureParameters);
			String options = String.Empty;

			foreach (LSIOptionType str in LSIOptionTypeExtenstionMethods.PossibleOptionTypes)
			{
				if ((this.OptionTypes & str) == str)
				{
					options = options + str + " ";
				}
			}
			// Replace changes every occurrence of 'XXX'; a template without the placeholder is
			// returned as it is.
			manufacturerModel = manufacturerModel.Replace("XXX", options);
			return manufacturerModel;
		}

		/// <summary>
		/// Central setter for every named property. PreValidate runs first; each case then stores
		/// the new value only if it differs, updates dependent dimensions and raises change
		/// notifications, in most cases for ManufacturerModel as well. Returns the value held
		/// before the call, which is also the current value when nothing changed.
		/// </summary>
		public override object SetPropertyInternal(String propertyName, object propertyValue)
		{
			object oldPropValue = null;
			// Runs before the switch, so the rules see the fixture in its unchanged state together
			// with the proposed value.
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			switch (propertyName)
			{
				case "Family":
					oldPropValue = this.Family;
					if (this.Family == (FixtureFamily)propertyValue)
						break;
					// A family change always replaces FixtureInfo and recomputes all dependants,
					// skipping the match test that UpdateDependantDimensions applies.
					UpdateFamilyAndDependantDimensions((FixtureFamily)propertyValue);
					//Update LampWattage, as changing value not updating based on changes;
					this.LampWattage = (uint)FixtureFilterInfoData.Instance.GetLSIFixtureWattage(this.Family, Size, fixtureWattageType);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "FixtureLoadType":
					oldPropValue = this.FixtureLoadType;
					// The controller is captured before LoadType is replaced, so
					// SetFixtureController can apply the same controller choice against the new
					// load type.
					var oldpropertyValue = FixtureController;
					if (this.FixtureLoadType == (FixtureLoadType)propertyValue)
						break;
					// LoadType stores the numeric ID; the FixtureLoadType getter converts it back
					// on every read.
					this.LoadType = (LoadType)((FixtureLoadType)propertyValue).ID;
					SetFixtureController(oldpropertyValue);
					RaisePropertyChangeAndMarkDirty("FixtureLoadType");
					UpdateDependantDimensions((FixtureLoadType)propertyValue);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "Size":
					oldPropValue = this.Size;
					if (this.Size == (FixtureSize)propertyValue)
						break;
					FixtureSize newValue = (FixtureSize)propertyValue;
					// Only the ID is stored; the Size getter rebuilds the object from it.
					this.FixtureSize = newValue.ID;
					UpdateDependantDimensions(newValue);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "Wattage":
					oldPropValue = this.Wattage;
					if (this.Wattage == (FixtureWattageType)propertyValue)
						break;
					// The field is set before notification and before dependants are updated, so
					// UpdateDependantDimensions and its closing LampWattage lookup already see the
					// new wattage type.
					fixtureWattageType = (FixtureWattageType)propertyValue;
					RaisePropertyChangeAndMarkDirty("Wattage");
					UpdateDependantDimensions(fixtureWattageType);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "ColorTemperature":
					oldPropValue = this.ColorTemperature;
					if (this.ColorTemperature == (ColorTemperatureType)propertyValue)
						break;
					this.colorTemperature = (ColorTemperatureType)propertyValue;
					RaisePropertyChangeAndMarkDirty("ColorTemperature");
					UpdateDependantDimensions((ColorTemperatureType)propertyValue);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "Shield":
					oldPropValue = this.Shield;
					if (this.Shield == (FixtureShieldType)propertyValue)
						break;
					this.shield = (FixtureShieldType)propertyValue;
					RaisePropertyChangeAndMarkDirty("Shield");
					UpdateDependantDimensions((FixtureShieldType)propertyValue);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "Options":
					oldPropValue = this.Options;
					if (this.Options == (FixtureOptions)propertyValue)
						break;
					this.FixtureOptions = (FixtureOptions)propertyValue;
					UpdateDependantDimensions((FixtureOptions)propertyValue);
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "FixtureType":
					oldPropValue = this.FixtureType;
					if (this.FixtureType == (FixtureType)propertyValue)
						break;
					// FixtureInfo is replaced first, so Family and FixtureType report the new info
					// before the dependent dimensions are worked out.
					UpdateFixtureInfo((FixtureType)propertyValue);
					UpdateDependantDimensions((FixtureType)propertyValue);
					break;
				case "OptionTypes":
					oldPropValue = this.OptionTypes;
					if (OptionTypes == (LSIOptionType)propertyValue)
						break;
                    // Option flags have no dependent dimensions, so only the flags and the model
                    // code change.
                    this.optionTypes = (LSIOptionType)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty("OptionTypes");
					RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
				case "FixtureController":
					oldPropValue = this.FixtureController;
                    FixtureDefaultControls newFixtureController= (FixtureDefaultControls)propertyValue;

                    if (this.FixtureController == newFixtureController)
                        break;
                    // SetFixtureController stores the model info that appears both in the
                    // controller's ID list and among the available integrated controls, or null
                    // when none does.
                    SetFixtureController(newFixtureController);
					UpdateDependantDimensions((FixtureDefaultControls)newFixtureController);
					RaisePropertyChangeAndMarkDirty("FixtureController");
					break;
				default:
					// Other names are handled by the base class. The returned old value and the
					// new one are compared with Equals, and any difference refreshes
					// ManufacturerModel.
					oldPropValue = base.SetPropertyInternal(propertyName, propertyValue);
					if (!Equals(oldPropValue, propertyValue))
						RaisePropertyChangeAndMarkDirty("ManufacturerModel");
					break;
			}
			return oldPropValue;
		}

		#region UpdateDimension

		/// <summary>
		/// Changing the size will change the Wattage. Changing wattage could change the shield options (ie 15 Watt or less only has Non-Removable shield)
		/// We compare changes before updating the dependent dimensions.
		/// EquipmentSchedule combines LSIFixtures with similar dimensions, in ApplyFilter.
		/// 
		/// Solution:
		/// The dependent dimensions are only updated when the dimension of the new value differs between the fixtures
		/// </summary>
		private void UpdateDependantDimensions(FixtureDimension newValue)
		{

			// Each dimension value lists the families it belongs to. A value from outside the
			// current family means the family itself must change, which the else branch handles.
			if (newValue.DimensionFamily.Contains(Family))
			{
				
				// GetAllPossibleDimensionValues maps each value of this dimension type to a flag,
				// and Single throws unless newValue occurs exactly once among the keys.
				bool isPreviousAndCurrentDimensionValueMatches = GetAllPossibleDimensionValues(newValue.GetDimensionType(), Family).Single(p => p.Key == newValue).Value;

				//If the dimension of newValue differs between fixtures re-do the dependent dimensions
				if (!isPreviousAndCurrentDimensionValueMatches)
				{
					// Each dimension that the filter reports as affected is applied through
					// UpdateDimension, which also raises that dimension's change notification.
					foreach (var item in GetDependentDimensionsThatNeedChange(newValue))
					{
						UpdateDimension(item);
					}
				}


				//Update the graphics of the switch legs the fixture is assigned to
				foreach (FixtureAssignment assignment in this.GetAllFixtureAssignments())
				{
					(assignment.BelridorParent as SwitchLeg).UpdateAssociatedGraphicalObject();
				}
			}
			else
			{
				// A value from another family switches the family, together with everything that
				// depends on it.
				this.UpdateFamilyAndDependantDimensions(newValue);
			}
			//Update LampWattage, by using fixtureWattageType value
			this.LampWattage = (uint)FixtureFilterInfoData.Instance.GetLSIFixtureWattage(Family, Size, fixtureWattageType);
		}



		/// <summary>
		/// Always recomputes the dependants. For switch-leg assignments only, it refreshes the
		/// switch leg's graphics and, when the fixture has an integrated controller, lets the
		/// assignment add a device and assign the load.
		/// </summary>
		private void UpdateFamilyAndDependantDimensions(FixtureDimension newValue)
		{
			// FixtureInfo must be replaced first so that Family already reads the new value when
			// the dependants are looked up.
			UpdateFixtureInfo(newValue);

			foreach (var item in GetDependentDimensionsThatNeedChange(newValue))
			{
				UpdateDimension(item);
			}
			foreach (SwitchLegFixtureAssignment assignment in this.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
			{
				(assignment.BelridorParent as SwitchLeg).UpdateAssociatedGraphicalObject();
				if (this.HasIntegratedController)
				{
					assignment.AutoAddDeviceAndAssignLoad();
				}
			}
		}


		/// <summary>
		/// Dispatches on the exact runtime type, because each branch compares with typeof, so a
		/// subclass of a dimension type matches no branch. Each branch writes the stored value and
		/// raises its notification. Family is the exception: it is assigned through its public
		/// setter, so it goes through SetProperty.
		/// </summary>
		protected override void UpdateDimension(FixtureDimension dependentValue)
		{
			Type dependentType = dependentValue.GetType();
			if (dependentType == typeof(FixtureDefaultControls))
			{
				SetFixtureController((FixtureDefaultControls)(dependentValue));
				RaisePropertyChangeAndMarkDirty("FixtureController");
			}
			else if (dependentType == typeof(FixtureOptions))
			{
				FixtureOptions = (FixtureOptions)(dependentValue);
				RaisePropertyChangeAndMarkDirty("Options");
			}
			else if (dependentType == typeof(FixtureSize))
			{
				FixtureSize = dependentValue.ID;
				RaisePropertyChangeAndMarkDirty("Size");
			}
			else if (dependentType == typeof(FixtureLoadType))
			{
				// Same pattern as the FixtureLoadType case of SetPropertyInternal: the controller
				// is captured before LoadType changes and then applied again.
				var oldpropertyValue = FixtureController;
				this.LoadType = (LoadType)((FixtureLoadType)(dependentValue)).ID;
				SetFixtureController(oldpropertyValue);
				RaisePropertyChangeAndMarkDirty("FixtureLoadType");
			}
			else if (dependentType == typeof(FixtureShieldType))
			{
				shield = (FixtureShieldType)(dependentValue);
				RaisePropertyChangeAndMarkDirty("Shield");
			}
			else if (dependentType == typeof(ColorTemperatureType))
			{
				this.colorTemperature = (ColorTemperatureType)(dependentValue);
				RaisePropertyChangeAndMarkDirty("ColorTemperature");
			}
			else if (dependentType == typeof(FixtureWattageType))
			{
				fixtureWattageType = (FixtureWattageType)(dependentValue);
				RaisePropertyChangeAndMarkDirty("Wattage");
			}
			if (dependentType == typeof(FixtureFamily))
			{
				Family = (FixtureFamily)dependentValue;
				RaisePropertyChangeAndMarkDirty("Family");
			}
		}
		#endregion UpdateDimension

		/// <summary>
		/// Snapshot of the ten current dimensions, keyed by kind; the model-code lookup and the CSV
		/// import both start from it. Reading Wattage here may fill fixtureWattageType as a side
		/// effect.
		/// </summary>
		protected override Dictionary<FixtureDimensionType, FixtureDimension> GetFixtureDimensions()
		{
			return new Dictionary<FixtureDimensionType, FixtureDimension>()
				   {
					   {FixtureDimensionType.Family,Family},
					   {FixtureDimensionType.Type,FixtureType},
					   {FixtureDimensionType.LoadType, FixtureLoadType},
					   {FixtureDimensionType.Size, Size},
					   {FixtureDimensionType.InputLoadType, Wattage},
					   {FixtureDimensionType.ColorTemperature, ColorTemperature},
					   {FixtureDimensionType.Shield, Shield},
					   {FixtureDimensionType.Options, Options},
					   {FixtureDimensionType.FixtureControlType, FixtureController},
					   {FixtureDimensionType.MountingType,FixtureMountingType}
				   };
		}

		/// <summary>
		/// Tells whether the given dimension value equals the fixture's current value of that dimension
		/// </summary>
		/// <param name="dimensionValue"></param>
		/// <returns></returns>

		protected override bool Matches(FixtureDimension dimensionValue)
		{
			// Each branch compares the given value with ==, and only against the property of the
			// same kind; a dimension type not listed here gives false.
			bool result = false;
			if (dimensionValue.GetDimensionType() == FixtureDimensionType.FixtureControlType)
			{
				result = dimensionValue == FixtureController;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Type)
			{
				result = dimensionValue == this.FixtureInfo.FixtureType;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Options)
			{
				result = dimensionValue == this.Options;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Size)
			{
				result = dimensionValue == this.Size;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Family)
			{
				result = dimensionValue == this.Family;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.LoadType)
			{
				result = dimensionValue == this.FixtureLoadType;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.InputLoadType)
			{
				result = dimensionValue == this.Wattage;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.ColorTemperature)
			{
				result = dimensionValue == this.ColorTemperature;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Shield)
			{
				result = dimensionValue == this.Shield;
			}
			else if (dimensionValue.GetDimensionType() == FixtureDimensionType.MountingType)
			{
				result = dimensionValue == this.FixtureMountingType;
			}
			return result;
		}

		#region Copy/IsCloneOf

		/// <summary>
		/// Copies by giving the target the same FixtureInfo and then applying each of this
		/// fixture's dimensions through UpdateDimension, after which the base copies its own part.
		/// FixtureLoadType comes before FixtureController, so the controller is resolved against
		/// the target's new load type. Because the info is shared first, the target's family
		/// already matches when Family is passed to its setter.
		/// </summary>
		protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
		{
			LSIFixture lsiFixtureTarget = (LSIFixture)target;
			lsiFixtureTarget.fixtureInfo = FixtureInfo;
			lsiFixtureTarget.UpdateDimension(FixtureLoadType);
			lsiFixtureTarget.UpdateDimension(FixtureController);
			lsiFixtureTarget.UpdateDimension(Options);
			lsiFixtureTarget.UpdateDimension(Wattage);
			lsiFixtureTarget.UpdateDimension(ColorTemperature);
			lsiFixtureTarget.UpdateDimension(Shield);
			lsiFixtureTarget.UpdateDimension(Family);
			lsiFixtureTarget.UpdateDimension(FixtureType);

			base.CopySingleChildPropertyInternal(target);
		}

		/// <summary>
		/// Counts as a clone only if every listed dimension is equal and the base also agrees; a
		/// null or non-LSI object is never a clone.
		/// </summary>
		protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
		{
			LSIFixture cloneLSIFixture = cloneDomainObject as LSIFixture;
			bool isClone = false;
			if (cloneLSIFixture != null &&
				cloneLSIFixture.Family == Family &&
				cloneLSIFixture.FixtureLoadType == FixtureLoadType &&
				cloneLSIFixture.Size == Size &&
				cloneLSIFixture.Wattage == Wattage &&
				cloneLSIFixture.ColorTemperature == ColorTemperature &&
				cloneLSIFixture.FixtureController == FixtureController &&
				cloneLSIFixture.Shield == Shield &&
				cloneLSIFixture.Options == Options &&
				base.IsCloneOfInternal(cloneDomainObject))
			{
				isClone = true;
			}
			return isClone;
		}

		#endregion Copy/IsCloneOf

		#region Write - Saving to Database

		/// <summary>
		/// Writes this class's three columns, then has the other fixture kinds write their own
		/// columns as zeros, so each of those columns gets a value when an LSI fixture is saved.
		/// </summary>
		protected override void WriteCustomFixtureSpecificProperties(IWriter writer)
		{
			// IDs are written as unsigned values; InitializeFromDatabase reads them back as int.
			writer.Write("LSIColorTemperatureID", (uint)ColorTemperature.ID);
			writer.Write("ShieldID", (uint)Shield.ID);
			writer.Write("OptionTypes", (uint)OptionTypes);

			BelridorFixture.WriteNullProperties(writer);
            LedFixture.WriteNullProperties(writer);
            EcosystemEmbeddedFixture.WriteNullProperties(writer);
            LedClassicFixture.WriteNullProperties(writer);
      }

        /// <summary>
        /// Writes zero into the same three columns that WriteCustomFixtureSpecificProperties fills
        /// with real values.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("LSIColorTemperatureID", 0u);
            writer.Write("ShieldID", 0u);
            writer.Write("OptionTypes", 0u);
        }
		#endregion Write - Saving to Database#

		#region Fixture Controller

		/// <summary>
		/// The load type argument is ignored: this class always answers
		/// IntegratedColorTunableController, the same controller type that
		/// AvailableIntegratedControls searches.
		/// </summary>
		internal override FixtureControllerType GetFixtureControllerType(LoadType loadType)
		{
            return FixtureControllerType.IntegratedColorTunableController;
		}
		#endregion

		#endregion

		#region CSV Support

		/// <summary>
		/// Reads a property by name through reflection on the runtime type and converts dimension
		/// objects to their numeric IDs for CSV output; FixtureInfo and ModelInfo become their Id.
		/// A null value is returned as null. If the getter throws InvalidLoadTypePropertyException,
		/// the value stays null; any other exception is rethrown.
		/// </summary>
		internal override object GetFixturePropertyValue(PropertyInfo[] propertyInfos, int propertyIndex)
		{
			object propertyValue = null;

			try
			{
				propertyValue = this.GetType().GetProperty(propertyInfos[propertyIndex].Name).GetValue(this, null);
				if (propertyValue != null)
				{
					if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureInfo))
						propertyValue = (propertyValue as FixtureInfo).Id;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(ModelInfo))
						propertyValue = (propertyValue as ModelInfo).Id;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(LSIOptionType))
					{
						propertyValue = (LSIOptionType)propertyValue;
					}
					else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureWattageType))
						propertyValue = (propertyValue as FixtureWattageType).ID;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureSize))
						propertyValue = (propertyValue as FixtureSize).ID;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(ColorTemperatureType))
						propertyValue = (propertyValue as ColorTemperatureType).ID;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureOptions))
						propertyValue = (propertyValue as FixtureOptions).ID;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureShieldType))
						propertyValue = (propertyValue as FixtureShieldType).ID;
					else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureDefaultControls))
						propertyValue = (propertyValue as FixtureDefaultControls).ID;
				}
			}
			catch (TargetInvocationException exception)
			{
				// Reflection wraps the getter's exception, so the inner exception is what is
				// tested; only this one type is treated as an absent property.
				if (exception.InnerException is InvalidLoadTypePropertyException)
				{
					// Ignore this property 
				}
				else
					throw;
			}

			return propertyValue;
		}

		/// <summary>
		/// Parses each known column into a snapshot that starts from the current dimensions, and
		/// removes each consumed key so the base parses only the rest. An unknown ID sets the
		/// result to false, but parsing goes on. The dimensions are applied only if everything
		/// succeeded and FixtureFilterInfoData recognises the full combination. OptionTypes is
		/// written to its field right away in every case, and the fixture is always added to the
		/// cache.
		/// </summary>
		internal override bool InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
		{
			FixtureInfo fixtureInfo = null;
			bool result = true;
			Dictionary<FixtureDimensionType, FixtureDimension> fixtureParameters = GetFixtureDimensions();

			if (propertiesMap.ContainsKey("FixtureInfo"))
			{
				// Convert.ToInt32 throws on non-numeric text, and that is not caught here. The
				// matched info contributes only its family to the snapshot and is passed to the
				// final combination check.
				fixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Id == Convert.ToInt32((propertiesMap["FixtureInfo"])));

				if (fixtureInfo == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.Family] = fixtureInfo.Family;
				// The key is removed even when nothing matched, so the base never sees it.
				propertiesMap.Remove("FixtureInfo");
			}

            //We will be missing "FixtureSize" when previous version rcf is being imported. If it doesnt exist, use "Size"
            String key = propertiesMap.ContainsKey("FixtureSize") ? "FixtureSize" : "Size";
			if (propertiesMap.ContainsKey(key))
			{
				// Example: a map that has 'Size' set to '3' and no 'FixtureSize' key looks up size
				// ID 3 and removes 'Size'.
				FixtureSize newOjb = Belridor.Gulliver.InfoObjects.ModelInfo.FixtureSize.FromID(Convert.ToInt32((propertiesMap[key])));
				if (newOjb == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.Size] = newOjb;
				propertiesMap.Remove(key);
			}
			if (propertiesMap.ContainsKey("Wattage"))
			{
				FixtureWattageType newOjb = FixtureWattageType.FromID(Convert.ToInt32((propertiesMap["Wattage"])));
				if (newOjb == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.InputLoadType] = newOjb;
				propertiesMap.Remove("Wattage");
			}
			if (propertiesMap.ContainsKey("ColorTemperature"))
			{
				ColorTemperatureType newOjb = ColorTemperatureType.FromID(Convert.ToInt32((propertiesMap["ColorTemperature"])));
				if (newOjb == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.ColorTemperature] = newOjb;
				propertiesMap.Remove("ColorTemperature");
			}
			if (propertiesMap.ContainsKey("Shield"))
			{
				FixtureShieldType newOjb = FixtureShieldType.FromID(Convert.ToInt32((propertiesMap["Shield"])));
				if (newOjb == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.Shield] = newOjb;
				propertiesMap.Remove("Shield");
			}
			if (propertiesMap.ContainsKey("Options"))
			{
				FixtureOptions newOjb = FixtureOptions.FromID(Convert.ToInt32((propertiesMap["Options"])));
				if (newOjb == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.Options] = newOjb;
				propertiesMap.Remove("Options");
			}
			// A comma-separated list of flag names, each trimmed, parsed and ORed in, so a
			// repeated name has no effect. Enum.Parse throws on an unknown name. Unlike the other
			// columns, the result goes straight into the field, before the combination check.
			if (propertiesMap.ContainsKey("OptionTypes"))
			{
				LSIOptionType optionTypes = LSIOptionType.None;
				string[] items = propertiesMap["OptionTypes"].Split(',');
				foreach (string item in items)
				{
					optionTypes |= (LSIOptionType)Enum.Parse(typeof(LSIOptionType), item.Trim());
				}
                this.optionTypes = optionTypes;
				propertiesMap.Remove("OptionTypes");
			}
			if (propertiesMap.ContainsKey("FixtureController"))
			{
				FixtureDefaultControls newOjb = FixtureDefaultControls.FromID(Convert.ToInt32((propertiesMap["FixtureController"])));
				if (newOjb == null)
					result = false;
				else
					fixtureParameters[FixtureDimensionType.FixtureControlType] = newOjb;
				propertiesMap.Remove("FixtureController");
			}
			// The model code is always derived from the dimensions and never imported, so this
			// column is dropped.
			if (propertiesMap.ContainsKey("ManufacturerModel"))
			{
				propertiesMap.Remove("ManufacturerModel");
			}
			// Runs on the remaining keys whatever the earlier result; a failure here also fails
			// the whole import.
			if (!base.InitializeFromCSVFile(propertiesMap))
			{
				result = false;
			}
			if (result)
			{
				// Load type is not one of the CSV columns handled here, so the fixture's current
				// value completes the snapshot before the check.
				fixtureParameters[FixtureDimensionType.LoadType] = FixtureLoadType;
				//Trigger an update that won't trigger any recalc of automatic properties in LoadType, FixtureType etc
				if (FixtureFilterInfoData.Instance.ContainsFixtureFilterInfo(fixtureInfo, fixtureParameters))
				{
					// Every dimension in the snapshot is written again, changed or not, and each
					// one raises its notification.
					foreach (FixtureDimension dimension in fixtureParameters.Values)
					{
						UpdateDimension(dimension);
					}
                    //Update LampWattage, as changing value not updating based on changes;
                    this.LampWattage = (uint)FixtureFilterInfoData.Instance.GetLSIFixtureWattage(Family, Size, fixtureWattageType);
                }
				else
					result = false;
			}	
			// Cached whether or not the import succeeded.
			Cache.GetCache().Add(this);
			return result;
		}

		/// <summary>
		/// Uses the first model ID that the given controller lists and that is also among the
		/// available integrated controls. With no overlap, the model info becomes null, which the
		/// FixtureController getter reads as ID 0. FixtureDefaultControls is then set from that
		/// getter, so it holds the controller that was actually resolved, which need not be the
		/// argument.
		/// </summary>
		private void SetFixtureController(FixtureDefaultControls fixtureController)
		{
			IEnumerable<uint> fixtureControllers = fixtureController.ControllerModelInfoIds.Intersect(
				AvailableIntegratedControls.Keys.Select(mi => mi.Id));
			FixtureControllerModelInfo =
				fixtureControllers.Any()
					? ModelInfoController.GetController().GetModelInfo(fixtureControllers.First())
					: null;
			FixtureDefaultControls = FixtureController;
		}

		#endregion
	}
}
