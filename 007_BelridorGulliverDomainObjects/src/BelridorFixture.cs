/*
 * Models a manufacturer fixture whose model number is built from a set of dimension values:
 * family, fixture type, lamps, lamp type, wattage, size, controls, options, mounting and load
 * type, plus color and region. The static constructor ties validation rules to property names and
 * to the assign command. Every dimension setter goes through SetPropertyInternal, which validates
 * first, stores the backing value, calls UpdateDependantDimensions so the other dimensions follow,
 * and then signals ManufacturerModel. UpdateDimension is the one writer used by cascades, copying,
 * spreadsheet import and model-number updates. Instances come from Create, or from FetchInternal,
 * which checks the delete list and the shared cache first.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;


namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// The stored members (LampQuantity, LampWattage, FixtureSize, LoadType, FixtureLampType,
  /// FixtureDefaultControls and the like) are inherited from Fixture. This class keeps only color
  /// and region itself and exposes the stored numbers as dimension objects.
  /// </summary>
  public class BelridorFixture : Fixture
    {
        /// <summary>
        /// Runs once before the type is first used and registers each rule against this type plus
        /// either a property name or the AssignItemCommand type. The name strings here are the same
        /// ones SetPropertyInternal switches on, so renaming a property means changing its string
        /// in both places.
        /// </summary>
        static BelridorFixture()
        {
			// Load-count checks are attached to both LoadType and FixtureLoadType, which are two
			// views of the same stored load type.
			MaxNumOfLoadsPerLinkRule.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_LossResult_Other);
			MaxNumOfLoadsPerLinkRule.Create(typeof(BelridorFixture), "FixtureLoadType", I18NStringKey.kStrID_LossResult_Other);
			UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(BelridorFixture), "Name", I18NStringKey.kStrID_None);
			// The pattern admits a Name of 0 to 15 characters.
			StringValidationRules.Create(typeof(BelridorFixture), "Name", I18NStringKey.kStrID_DF_Name_Length, "^.{0,15}$");
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_AssignError_You_attempted_to_add_mo);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_AssignError_You_can_t_move_an_S);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_NightlightTabCurrentLoadTypeInco);
            LoadTypeIsValidWithCurrentProductTypeRule.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_AssignError_FixtureFamilyTypeNotSupportedThi);
			// Power and voltage compatibility is re-checked on every input to the power figure:
			// LampWattage, LampQuantity, FixtureWattage (their product), Voltage and LoadType.
			PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(BelridorFixture), "LampWattage", I18NStringKey.kStrID_DF_Error_Assigning_Load_To_Zone);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(BelridorFixture), "LampQuantity", I18NStringKey.kStrID_DF_Error_Assigning_Load_To_Zone);
			PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(BelridorFixture), "FixtureWattage", I18NStringKey.kStrID_DF_Error_Assigning_Load_To_Zone);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(BelridorFixture), "Voltage", I18NStringKey.kStrID_DF_Error_Assigning_Load_To_Zone);
			PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_Error_Assigning_Load_To_Zone);
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(BelridorFixture), "Voltage", I18NStringKey.kStrID_DF_ZoneHasErrors);
			// This rule is tied to each dimension property name except Color and Region. The same
			// list of names recurs below for the switch-leg count, zone count and switch-leg
			// compatibility rules.
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "Size", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "DefaultControls", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "MountingType", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "Options", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "LampType", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "FixtureLoadType", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "Lamps", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "Wattage", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "Family", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);
			OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(BelridorFixture), "FixtureType", I18NStringKey.kStrID_DF_OnlySameWiringControlTypesCanBeMergedInLoad);

		   // Notes may hold at most 512 characters.
		   StringValidationRules.Create(typeof(BelridorFixture), "Notes", I18NStringKey.kStrID_Maximum_allowed_count_for_Notes_should_be_512_character, "^.{0,512}$");
			StringValidationRules.Create(typeof(BelridorFixture), "FixtureDescription", I18NStringKey.kStrID_Max_100_Chars, "^.{0,100}$");
			// Three patterns apply to FixtureDescription together: at most 100 characters, only
			// word characters, punctuation, whitespace and symbols, and no whitespace at either
			// end. The third pattern also accepts an empty string or a single non-space character,
			// so "A" passes and " A" fails.
			StringValidationRules.Create(typeof(BelridorFixture), "FixtureDescription", I18NStringKey.kStrID_Invalid_Description, "^[\\w\\p{P}\\s\\p{S}]*$");
			StringValidationRules.Create(typeof(BelridorFixture), "FixtureDescription", I18NStringKey.kStrID_Blank_first_last_character_not_allowed, "^\\S.*\\S$|^\\S$|^$");
            LUTELICompatibleDeviceRule.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_AssignError_LutelinkOptionSettingsDoesNotAssignable);
			IsSensorCompatibleToNonEcoDevice.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_SensorCompatibleToNonEcoDevice);
			NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_AssignError_EmergencyStatusMustMatch);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "Family", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "Size", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "DefaultControls", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "MountingType", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "Options", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "LampType", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "FixtureLoadType", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
            MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "Lamps", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
            MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "Wattage", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxNumberOfSwitchLegOnZone.Create(typeof(BelridorFixture), "FixtureType", I18NStringKey.kStrID_DF_SWLOnZoneExceeds);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "Family", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "Size", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "DefaultControls", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "MountingType", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "Options", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "LampType", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "FixtureLoadType", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
            MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "Lamps", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
            MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "Wattage", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			MaxAssignedZoneCountOnLink.Create(typeof(BelridorFixture), "FixtureType", I18NStringKey.kStrID_DF_MaxAssignedZoneCountOnLinkExceeded);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "Family", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "Size", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "DefaultControls", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "MountingType", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "Options", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "LampType", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "FixtureLoadType", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "Lamps", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "Wattage", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), "FixtureType", I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
            // The stairwell check covers every dimension property except LoadType, Color and
            // Region.
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "Size", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "DefaultControls", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "MountingType", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "Options", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "LampType", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "FixtureLoadType", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "Lamps", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "Wattage", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "Family", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            CanChangeFixtureToStairwellFamilyType.Create(typeof(BelridorFixture), "FixtureType", I18NStringKey.kStrID_Error_Message_Cannot_Change_Fixture_To_Stairwell_Family_Since_Its_Attached_To_Switchleg);
            FixtureLoadTypeChangeIsCompatible.Create(typeof(BelridorFixture), "LoadType", I18NStringKey.kStrID_DF_FixtureErrorMessage_UpdateAboutChangingTypeOfFixture);
			// From here on, registrations are keyed by AssignItemCommand instead of a property
			// name, so they are tied to that command rather than to a property change.
			SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_CloneError_LoadType);
			MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_AssignError_You_can_t_move_an_S);
			MaxNumOfLoadsPerLinkRule.Create(typeof(AssignItemCommand), typeof(BelridorFixture), I18NStringKey.kStrID_LossResult_Other);
			IsSensorCompatibleToNonEcoDevice.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_SensorCompatibleToNonEcoDevice);
			LUTELICompatibleDeviceRule.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_AssignError_LutelinkOptionSettingsDoesNotAssignable);
			NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_AssignError_EmergencyStatusMustMatch);
			SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(BelridorFixture), typeof(AssignItemCommand));
			PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_Error_Assigning_Load_To_Zone);
			ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_LoadsMustBeEitherNonCreeOrAllCreeTuneable);
			ZoneHasSameLumarisLoadType.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_LumarisNonLumarisControllers);
		    ZoneCompatibleToRemoteMaestro.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_DF_ZoneCompatibleToRemoteMaestro);
			FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(BelridorFixture), typeof(AssignItemCommand), I18NStringKey.kStrID_LossResult_SwitchLeg);
        }


        /// <summary>
        /// Creates an empty instance of the given object type; its data is filled in afterwards by FetchInternal.
        /// </summary>
        internal BelridorFixture(ObjectType objectType)
        {
            // Only ObjectType is set here, and no defaults are chosen, unlike the other
            // constructor. FetchInternal fills this instance right afterwards from a reader or the
            // database.
            ObjectType = objectType;
        }
        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref= "BelridorFixture"/> class.
        /// </summary>
        /// <param name="objectType">The type of object to be created.</param>
        /// <param name="name">The name associated with the desired object.</param>
        /// <param name="belridorParent">The parent Belridor object of this instance of the <see cref="BelridorFixture" /> class.</param>
        private BelridorFixture(Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            // Starts from the first FixtureInfo whose family is the first family
            // GetAvailableFamilies returns for this object type. FirstOrDefault yields null when
            // none matches, and that null is passed on to the filter lookup below.
            fixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Family == Fixture.GetAvailableFamilies(objectType).First());

            //Set default Fixture Info
            var defaultFixtureDimensionValues = GetDefaultFixtureParameters();
            // Resolves a full, consistent set of dimension values from the seed dictionary. The
            // casts below need the result to hold at least one value of each dimension class,
            // because First throws InvalidOperationException otherwise.
            var fixtureInfoDimensions = FixtureFilterInfoData.Instance.GetFixtureFilterInfoSolution(fixtureInfo, defaultFixtureDimensionValues, Fixture.GetAvailableFamilies(objectType).First()).ToList();

            // Each assignment targets the stored member rather than the public dimension property,
            // for example FixtureDefaultControls instead of DefaultControls and LampQuantity
            // instead of Lamps. SetPropertyInternal and its cascade therefore take no part while
            // the object is built.
            FixtureDefaultControls = (FixtureDefaultControls)fixtureInfoDimensions.First(dimension => dimension is FixtureDefaultControls);
            LampQuantity = (uint)(((FixtureLamps)fixtureInfoDimensions.First(dimension => dimension is FixtureLamps)).ID);
            FixtureLampType = (LampType)((FixtureLampType)fixtureInfoDimensions.First(dimension => dimension is FixtureLampType)).ID;
            FixtureMountingType = (FixtureMountingType)fixtureInfoDimensions.First(dimension => dimension is FixtureMountingType);
            FixtureOptions = (FixtureOptions)fixtureInfoDimensions.First(dimension => dimension is FixtureOptions);
            FixtureSize = fixtureInfoDimensions.First(dimension => dimension is FixtureSize).ID;
            LampWattage = (uint)(((FixtureWattageType)fixtureInfoDimensions.First(dimension => dimension is FixtureWattageType)).ID);
            LoadType = (LoadType)fixtureInfoDimensions.First(dimension => dimension is FixtureLoadType).ID;
            // Color and region are not part of the filter result, so they start from fixed values.
            color = FixtureColorType.MatteWhite;
            region = FixtureRegionType.NorthAmerica;

            // Voltage follows the project: the location's most common voltage when it is in the
            // compatible list, and otherwise the project's alternate voltage. For example, with a
            // compatible list of 120 and 277 and a most common voltage of 230, the alternate
            // voltage is used.
            Project project = Belridor.Gulliver.DomainObjects.Project.Fetch();
            if (!project.CompatibleVoltagesForBelridorAndCreeFixtures.Contains(project.SelectedLocationMostCommonVoltage))
            {
                voltage = project.AlternateVoltage;
            }
            else
            {
                Voltage = project.SelectedLocationMostCommonVoltage;
            }
        }
        /// <summary>
        /// Builds the seed for the default filter lookup from the Stairwell FixtureInfo, whatever
        /// the object type. FixtureInfoList must contain at least one Stairwell entry; otherwise
        /// defaultFixtureInfo is null and reading its Family throws NullReferenceException. Lamps
        /// and Wattage use the two-argument FromID overloads, which take that entry's FixtureType.
        /// </summary>
        private Dictionary<FixtureDimensionType, FixtureDimension> GetDefaultFixtureParameters()
        {
            var defaultFixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Family == FixtureFamily.Stairwell);
            return new Dictionary<FixtureDimensionType, FixtureDimension>
                       {
                           {FixtureDimensionType.Family, defaultFixtureInfo.Family},
                           {FixtureDimensionType.FixtureType, defaultFixtureInfo.FixtureType},
                           {FixtureDimensionType.Lamps, FixtureLamps.FromID(Convert.ToUInt32(FixtureLamps.LEDLamp.ID),defaultFixtureInfo.FixtureType)},
                           {FixtureDimensionType.DefaultControls, FixtureDefaultControls.EightyTwo},
                           {FixtureDimensionType.LampType, InfoObjects.ModelInfo.FixtureLampType.FromID(14)},
                           {FixtureDimensionType.MountingType, FixtureMountingType.SurfaceMount},
                           {FixtureDimensionType.Options, FixtureOptions.None},
                           {FixtureDimensionType.Size, InfoObjects.ModelInfo.FixtureSize.TwoInch},
                           {FixtureDimensionType.Wattage, FixtureWattageType.FromID(Convert.ToUInt32(FixtureWattageType.SixteenWattage.ID),defaultFixtureInfo.FixtureType)},
                           {FixtureDimensionType.FixtureLoadType, FixtureLoadType.FromID(Convert.ToInt32(LoadType.SwitchedFifteenAmp))}
                       };
        }

        /// <summary>
        /// Sealed, so subclasses cannot override it further; both accessors simply defer to the
        /// base implementation.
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
        
       
        /// <summary>
        /// Gets or sets the lamp style.
        /// </summary>
        public FixtureLampType LampType
        {
            // Converts the stored FixtureLampType value, a LampType enum, to its info object by
            // numeric ID on each read. The setter never writes directly; the "LampType" case of
            // SetPropertyInternal stores the ID back.
            get
            {
                return InfoObjects.ModelInfo.FixtureLampType.FromID((int)FixtureLampType);
            }
            set
            {
                SetProperty("LampType", value);
            }
        }
        
        /// <summary>
        /// Gets or sets the fixture load type.
        /// </summary>
        public FixtureLoadType FixtureLoadType
        {
            get
            {
                // Converts the stored LoadType enum to its info object by integer value. The
                // "FixtureLoadType" case writes LoadType back from the ID, so both views always
                // hold the same value.
                return FixtureLoadType.FromID(Convert.ToInt32(LoadType));
            }
            set
            {
                SetProperty("FixtureLoadType", value);
            }
        }

        public FixtureLamps Lamps
        {
            get
            {
                // The result depends on both the stored LampQuantity ID and the current
                // FixtureType, so a FixtureType change can alter what this returns for the same
                // ID.
                return FixtureLamps.FromID(LampQuantity, FixtureType);
            }
            set
            {
                SetProperty("Lamps", value);
            }
        }

        [Exportable]
        public FixtureWattageType Wattage
        {
            get
            {
                // Like Lamps, resolved from the stored LampWattage ID against the current
                // FixtureType on every read.
                return FixtureWattageType.FromID(LampWattage, FixtureType);
            }
            set
            {
                SetProperty("Wattage", value);
            }
        }
        
        public FixtureSize Size
        {
            get
            {
                // Only the ID is stored in FixtureSize; the info object is rebuilt from it on each
                // read.
                return InfoObjects.ModelInfo.FixtureSize.FromID(FixtureSize);
            }
            set
            {
                SetProperty("Size", value);
            }
        }

        [Exportable]
        public FixtureDefaultControls DefaultControls
        {
            get
            {
                // DefaultControls, Options and MountingType return the stored objects unchanged;
                // only their setters go through SetProperty.
                return FixtureDefaultControls;
            }
            set
            {
                SetProperty("DefaultControls", value);
            }
        }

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

        [Exportable]
        public FixtureMountingType MountingType
        {
            get
            {
                return FixtureMountingType;
            }
            set
            {
                SetProperty("MountingType", value);
            }
        }
        /// <summary>
        /// Kept on this class rather than on Fixture. The constructor, the database load and
        /// UpdateDimension write this field directly; only the Color setter goes through
        /// SetProperty.
        /// </summary>
        private FixtureColorType color;
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        [Exportable]
        public FixtureColorType Color
        {
            get
            {
                return color;
            }
            set
            {
                // SetProperty is called only on a real change, so assigning the current color
                // skips validation and change handling entirely. The test uses the == of
                // FixtureColorType.
                if (color != value)
                {
                    SetProperty("Color", value);
                }
            }
        }
        /// <summary>
        /// Handled exactly like color: direct writes on load and cascade, and SetProperty only from
        /// the setter.
        /// </summary>
        private FixtureRegionType region;
        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        [Exportable]
        public FixtureRegionType Region
        {
            get
            {
                return region;
            }
            set
            {
                // As with Color, assigning the current region does nothing at all.
                if (region != value)
                {
                    SetProperty("Region", value);
                }
            }
        }
        /// <summary>
        /// Read-only pass-through to the ModelInfo of whatever FixtureInfo is current.
        /// </summary>
        public ModelInfo ModelInfo
        {
            get
            {
                return FixtureInfo.ModelInfo;
            }
        }


        #region Methods

        #region Overridden Methods
        [Exportable]
        public override string ManufacturerModel
        {
            // Not stored: each read rebuilds the model string from the current dimensions. That is
            // why SetPropertyInternal raises a ManufacturerModel change after every dimension
            // change.
            get { return GetManufacturerModel(); }
        }
        internal override bool IsAlwaysEmergency
        {
            get
            {
                // An Emergency option makes the fixture always emergency, whatever the base class
                // decides; any other option defers to the base.
                if (Options == FixtureOptions.Emergency)
                {
                    return true;
                }
                return base.IsAlwaysEmergency;
            }
        }
        #endregion

        public FixtureFamily Family
        {
            get
            {
                // Family and FixtureType both read from FixtureInfo, so changing either one means
                // replacing FixtureInfo rather than writing a separate field.
                return FixtureInfo.Family;
            }
            set
            {
                SetProperty("Family", value);
            }
        }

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

        [Exportable]
        override public uint FixtureWattage
        {
            get
            {
                // Derived value: per-lamp wattage times lamp count. For example, a wattage type of
                // 20 W with a lamp entry of quantity 2 gives 40. A zero ID for either part returns
                // 0 before any lookup. Unlike Wattage and Lamps, these lookups use the
                // single-argument FromID, without the FixtureType.
                if (LampWattage == 0 || LampQuantity == 0) return 0;
                return FixtureWattageType.FromID((int)LampWattage).Wattage *
                       FixtureLamps.FromID((int)LampQuantity).Quantity;
            }
            set
            {
                // The setter ignores value: the number is derived, so it only raises the
                // FixtureWattage change and marks the object dirty.
                RaisePropertyChangeAndMarkDirty("FixtureWattage");
            }
        }

        /// <summary>
        /// Fetch BelridorFixture by id from database and builds a new instance if not present in cache
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="reader">The reader.</param>
        private static BelridorFixture FetchInternal(uint id, PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Return null if deleted
            if (DomainObjects.DeleteManager.IsContained(ObjectType.BelridorFixture, id))
            {
                // The delete list is checked before the cache, so a deleted fixture still sitting
                // in the cache is never returned; callers must handle null. On a cache miss, a new
                // instance is filled from the reader when one is given, and from DBFetch
                // otherwise.
                return null;
            }

            // Search for cached object
            BelridorFixture belridorFixture = Cache.GetCache().Get(ObjectType.BelridorFixture, id) as BelridorFixture;

            // If object not found in cache
            if (belridorFixture == null)
            {
                // Create a new instance of object
                belridorFixture = new BelridorFixture(ObjectType.BelridorFixture);

                // If no reader is passed, then object needs to be fetched from database
                if (reader == null)
                {
                    // From database
                    belridorFixture.DBFetch(id);
                }
                else
                {
                    // From passed reader
                    belridorFixture.InitializeFromDatabase(reader);
                }
            }


            // Check for validity and return object
            return DomainObjectBase.ValidateAndReturn<BelridorFixture>(belridorFixture);
        }

        #endregion

        #region Create Method

        /// <summary>
        /// Create Method
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="name"></param>
        /// <param name="belridorParent"></param>
        /// <returns></returns>
        internal static BelridorFixture Create(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
        {
            // Entry point for new fixtures. The private constructor it calls picks default
            // dimensions and voltage, and for that calls Project.Fetch.
            return new BelridorFixture(objectType, name, belridorParent);
        }

        #endregion

        #region GetIDFromReader Method

        public static uint GetBelridorFixtureIdFromReader(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // The id is the FixtureID column of the current row, the same id FetchInternal uses
            // for its delete-list and cache lookups.
            return reader.GetUInt32("FixtureID").Value;
        }


        #endregion


        #region Build From Reader and Check for Cache Method

        /// <summary>
        /// New instance if not present in cache else returns cached Instance.
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal static BelridorFixture CreateNewIfNotInCacheElseReturnCachedVersion(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Passing the reader makes a cache miss initialize from the current row instead of
            // querying by id. On a cache hit, the row is read only for its id and the cached
            // object is returned as it is.
            return (BelridorFixture)FetchInternal(GetBelridorFixtureIdFromReader(reader), reader);
        }


        #endregion

        #region Fetch Method

        /// <summary>
        /// Returns fixture associated with id from database if not present in cache.
        /// </summary>
        /// <param name="id">id of the fixture to be fetched.</param>
        /// <returns>fixture associated with id.</returns>
        public static Fixture Fetch(uint id)
        {
            // A null reader makes a cache miss load through DBFetch. The result can be null when
            // the fixture is on the delete list.
            return FetchInternal(id, null);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Initializes from database.
        /// </summary>
        /// <param name="reader">The data reader.</param>
        protected override void InitializeFromDatabase(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Base columns are read first. The FixtureInfo fetched below is what Family,
            // FixtureType and ModelInfo read from afterwards.
            base.InitializeFromDatabase(reader);

            SuppressEvent = true;
            // FixtureInfoID, ColorID and RegionID are read with the GetNotNull readers.
            // WriteCustomFixtureSpecificProperties writes ColorID and RegionID from the same color
            // and region objects, so a saved fixture reloads with the same values.
            this.fixtureInfo = FixtureInfo.Fetch(reader.GetNotNullUInt32("FixtureInfoID"));
            color = FixtureColorType.FromID(reader.GetNotNullInt32("ColorID"));
            region = FixtureRegionType.FromID(reader.GetNotNullInt32("RegionID"));

            //  Now this is new and old object values must be reset
            MarkOld();
            // Events stay suppressed through MarkOld and are turned back on only here. The cache
            // entry is added after this, so the object enters the cache only once it is fully
            // loaded and marked old.
            SuppressEvent = false;

            // Once all things are done, finally it can be added to cache
            Cache.GetCache().Add(this);
        }

        private string GetManufacturerModel()
        {
            // Uses the ten-dimension snapshot. Color and Region are not in it, so they do not take
            // part in this lookup.
            var fixtureDimensions = GetFixtureDimensions();
           
            return FixtureFilterInfoData.Instance.GetManufacturerModel(FixtureInfo, fixtureDimensions);
        }


        /// <summary>
        /// Sets the property internal.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The set property internal.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every case records the current value before any change, and that value is returned
            // whether or not a change happened.
            var originalPropertyValue = (object) null;
            // Validation runs before the switch, so rules registered for this property name
            // receive the incoming value while the fixture still holds the old one.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                // Dimension cases share one order: store the backing value, cascade with
                // UpdateDependantDimensions, then raise ManufacturerModel last, so listeners read
                // a model string built from the final set of dimensions.
                case "Size":
                    originalPropertyValue = Size;
		            if (Size != propertyValue)
                {
                        var newSize = (FixtureSize) propertyValue;
                        // Only the ID is stored; the Size getter rebuilds the object from it.
                        FixtureSize = newSize.ID;
                        UpdateDependantDimensions(newSize);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "DefaultControls":
                    originalPropertyValue = DefaultControls;
                    if (DefaultControls != propertyValue)
                    {
                        // The DefaultControls, Size, MountingType and Options cases raise no
                        // change under their own name here, only ManufacturerModel. Region, Color,
                        // LampType, FixtureLoadType, Lamps and Wattage each raise their own change
                        // as well.
                        FixtureDefaultControls = (FixtureDefaultControls) propertyValue;
                        
                        UpdateDependantDimensions((FixtureDefaultControls)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                
                case "MountingType":
                    originalPropertyValue = MountingType;
                    if (MountingType != propertyValue)
                    {
                        FixtureMountingType = (FixtureMountingType) propertyValue;
                        
                        UpdateDependantDimensions((FixtureMountingType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                
                case "Options":
                    originalPropertyValue = Options;
                    if (Options != propertyValue)
                    {
                        FixtureOptions = (FixtureOptions) propertyValue;

                        UpdateDependantDimensions((FixtureOptions)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                
                case "Region":
                    originalPropertyValue = Region;
                    if (Region != propertyValue)
                    {
                        // Region and Color are plain fields on this class, so each case stores the
                        // field and raises its own change before the cascade.
                        region = (FixtureRegionType) propertyValue;
                        RaisePropertyChangeAndMarkDirty("Region");
                        
                        UpdateDependantDimensions((FixtureRegionType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Color":
                    originalPropertyValue = Color;
                    if (Color != propertyValue)
                    {
                        color = (FixtureColorType) propertyValue;
                        RaisePropertyChangeAndMarkDirty("Color");

                        UpdateDependantDimensions((FixtureColorType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "LampType":
                    originalPropertyValue = LampType;
                    if (LampType != propertyValue)
                    {
                        // The stored value is the LampType enum cast from the info object's ID;
                        // the LampType getter converts it back.
                        FixtureLampType = (LampType) ((FixtureLampType) propertyValue).ID;
                        RaisePropertyChangeAndMarkDirty("LampType");

                        UpdateDependantDimensions((FixtureLampType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                
                case "FixtureLoadType":
                    originalPropertyValue = FixtureLoadType;
                    if (FixtureLoadType != propertyValue)
                    {
                        // LoadType is stored as the enum cast from the ID, which keeps LoadType
                        // and FixtureLoadType in step.
                        LoadType=(LoadType)((FixtureLoadType)propertyValue).ID;
                        RaisePropertyChangeAndMarkDirty("FixtureLoadType");

                        UpdateDependantDimensions((FixtureLoadType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;

                case "Lamps":
                    originalPropertyValue = Lamps;
                    if (Lamps != propertyValue)
                    {
                        // LampQuantity keeps only the ID. What that ID means depends on
                        // FixtureType, as described under Lamps.
                        LampQuantity = (uint)(((FixtureLamps) propertyValue).ID);
                        
                        UpdateDependantDimensions((FixtureLamps)propertyValue);
                        // Here ManufacturerModel is raised before Lamps, the reverse of the order
                        // used in the other cases.
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                        RaisePropertyChangeAndMarkDirty("Lamps");
                    }
                    break;

                case "Wattage":
                    originalPropertyValue = Wattage;
                    if (Wattage != propertyValue)
                    {
                        LampWattage = (uint)(((FixtureWattageType) propertyValue).ID);
                        RaisePropertyChangeAndMarkDirty("Wattage");
                        
                        UpdateDependantDimensions((FixtureWattageType)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                
                case "Family":
                    originalPropertyValue = Family;
                    if (Family != propertyValue)
                    {
                        // A family change goes straight to UpdateFamilyAndDependantDimensions,
                        // which replaces FixtureInfo, so Family needs no separate store.
                        UpdateFamilyAndDependantDimensions((FixtureFamily)propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                case "FixtureType":
                    originalPropertyValue = FixtureType;
                    if (FixtureType != propertyValue)
                    {
                        // FixtureInfo is replaced before the cascade, so UpdateDependantDimensions
                        // compares the new type's DimensionFamily against the family of the new
                        // FixtureInfo.
                        UpdateFixtureInfo((FixtureType) propertyValue);
                        UpdateDependantDimensions((FixtureType) propertyValue);
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
                default:
                    // Properties not handled here go to Fixture. The model string is re-announced
                    // whenever the base returns a previous value other than the incoming one.
                    originalPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                    if (!object.Equals(originalPropertyValue, propertyValue))
                    {
                        RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    }
                    break;
            }

            return originalPropertyValue;
        }

        /// <summary>
        /// Takes one of two paths. If the new value's DimensionFamily includes the current family,
        /// the fixture stays in that family; otherwise the change switches family. Within the
        /// family, GetAllPossibleDimensionValues pairs each candidate of this dimension type with a
        /// Boolean. Only when the pair for newValue carries false are the dependents from
        /// GetDependentDimensionsThatNeedChange rewritten through UpdateDimension.
        /// </summary>
        private void UpdateDependantDimensions(FixtureDimension newValue)
        {
            bool isSameFamily = newValue.DimensionFamily.Contains(Family);
            if (isSameFamily)
        {
                // Single throws InvalidOperationException unless newValue appears exactly once
                // among the candidates for its type in this family.
                if (!GetAllPossibleDimensionValues(newValue.GetDimensionType(), Family).Single(p => p.Key == newValue).Value)
                {
                    foreach (var dimension in GetDependentDimensionsThatNeedChange(newValue))
                    {
                        UpdateDimension(dimension);
                    }
                }
                // Switch legs are redrawn whether or not any dependent changed. Every assignment's
                // BelridorParent must be a SwitchLeg, or the cast throws InvalidCastException.
                foreach (var fixtureAssignment in GetAllFixtureAssignments())
            {
                    ((SwitchLeg)fixtureAssignment.BelridorParent).UpdateAssociatedGraphicalObject();
                }
            }
            else
            {
                // Reached when, for example, a chosen Size lists no DimensionFamily matching the
                // current family. The family then follows the value instead of the value being
                // refused.
                UpdateFamilyAndDependantDimensions(newValue);
            }
        }

        /// <summary>
        /// Moves the fixture into the family implied by newValue. UpdateFixtureInfo replaces
        /// FixtureInfo first, then the dependents are brought in line with it. Finally each
        /// switch-leg assignment is redrawn and, when the fixture has an integrated controller,
        /// gets its device added and load assigned automatically.
        /// </summary>
        private void UpdateFamilyAndDependantDimensions(FixtureDimension newValue)
        {
            UpdateFixtureInfo(newValue);
                foreach (var dimension in GetDependentDimensionsThatNeedChange(newValue))
                {
                UpdateDimension(dimension);
                }
                // Unlike UpdateDependantDimensions, this visits only SwitchLegFixtureAssignment
                // entries and rewrites the dependents without checking the Boolean flag first.
                foreach (var fixtureAssignment in GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
            {
                    ((SwitchLeg)fixtureAssignment.BelridorParent).UpdateAssociatedGraphicalObject();

                if (HasIntegratedController)
                    {
                        fixtureAssignment.AutoAddDeviceAndAssignLoad();
                    }
                }
        }


        /// <summary>
        /// Updates the dimension.
        /// </summary>
        /// <param name="dependentValue">The dependent value.</param>
        protected override void UpdateDimension(FixtureDimension dependentValue)
        {
            // Dispatch is on the exact runtime type (GetType() == typeof), so an instance of a
            // subclass of one of these dimension classes matches no branch and changes nothing.
            // Every branch except Family and the closing FixtureType step writes the stored member
            // directly and raises its own change, without PreValidate or a further cascade.
            Type dependentValueType = dependentValue.GetType();
            
            if(dependentValueType==typeof(FixtureColorType))
            {
                color = (FixtureColorType) dependentValue;
                RaisePropertyChangeAndMarkDirty("Color");
            }
            
            else if (dependentValueType == typeof(FixtureDefaultControls))
            {
                FixtureDefaultControls = (FixtureDefaultControls) dependentValue;
                RaisePropertyChangeAndMarkDirty("DefaultControls");
            }

            else if (dependentValueType == typeof(FixtureLamps))
            {
                LampQuantity = (uint)(((FixtureLamps) dependentValue).ID);
                RaisePropertyChangeAndMarkDirty("Lamps");
            }

            else if (dependentValueType == typeof(FixtureLampType))
            {
                FixtureLampType = (LampType)((FixtureLampType)dependentValue).ID;
                RaisePropertyChangeAndMarkDirty("LampType");
            }

            else if (dependentValueType == typeof(FixtureMountingType))
            {
                FixtureMountingType = (FixtureMountingType) dependentValue;
                RaisePropertyChangeAndMarkDirty("MountingType");
            }

            else if (dependentValueType == typeof(FixtureOptions))
            {
                FixtureOptions = (FixtureOptions) dependentValue;
                RaisePropertyChangeAndMarkDirty("Options");
            }

            else if (dependentValueType == typeof(FixtureRegionType))
            {
                region = (FixtureRegionType) dependentValue;
                RaisePropertyChangeAndMarkDirty("Region");
            }

            else if (dependentValueType == typeof(FixtureSize))
            {
                FixtureSize = dependentValue.ID;
                RaisePropertyChangeAndMarkDirty("Size");
            }

            else if (dependentValueType == typeof(FixtureType))
            {
                // A FixtureType value takes this branch and also the separate if at the end, so
                // UpdateFixtureInfo runs before FixtureType is assigned through its setter.
                UpdateFixtureInfo((FixtureType) dependentValue);
            }

            else if (dependentValueType == typeof(FixtureWattageType))
            {
                LampWattage = (uint)(((FixtureWattageType) dependentValue).ID);
                RaisePropertyChangeAndMarkDirty("Wattage");
            }
            else if (dependentValueType == typeof(FixtureLoadType))
            {
                LoadType = (LoadType)((FixtureLoadType)dependentValue).ID;
                RaisePropertyChangeAndMarkDirty("FixtureLoadType");
            }

            // Family and the closing FixtureType step assign through the public setters, which
            // call SetProperty, unlike the direct writes above.
            if (dependentValueType == typeof(FixtureFamily))
            {
                Family = (FixtureFamily)dependentValue;
                RaisePropertyChangeAndMarkDirty("Family");
            }

            if (dependentValueType == typeof(FixtureType))
            {
                FixtureType = (FixtureType)dependentValue;
                RaisePropertyChangeAndMarkDirty("FixtureType");
            }
        }

        /// <summary>
        /// Gets the fixture dimensions.
        /// </summary>
        /// <returns>The fixture dimensions.</returns>
        protected override Dictionary<FixtureDimensionType, FixtureDimension> GetFixtureDimensions()
        {
            // Returns a new dictionary on each call, so callers such as InitializeFromCSVFile may
            // overwrite entries without touching the fixture. Color and Region are left out,
            // although Matches and the spreadsheet import handle them.
            return new Dictionary<FixtureDimensionType, FixtureDimension>()
                       {
                           {FixtureDimensionType.Family, Family},
                           {FixtureDimensionType.FixtureType, FixtureType},
                           {FixtureDimensionType.Lamps, Lamps},
                           {FixtureDimensionType.DefaultControls, DefaultControls},
                           {FixtureDimensionType.LampType, LampType},
                           {FixtureDimensionType.MountingType, MountingType},
                           {FixtureDimensionType.Options, Options},
                           {FixtureDimensionType.Size, Size},
                           {FixtureDimensionType.Wattage, Wattage},
                           {FixtureDimensionType.FixtureLoadType, FixtureLoadType}
                       };
        }


        /// <summary>
        /// Determines whether the specified dimension value matches.
        /// </summary>
        /// <param name="dimensionValue">The dimension value.</param>
        /// <returns>True if specified dimension value is a match.</returns>
        protected override bool Matches(FixtureDimension dimensionValue)
        {
            // Compares the candidate with the current value of the same dimension type; a
            // dimension type not listed here yields false. FixtureType is compared with
            // FixtureInfo.FixtureType, which is also what the FixtureType property returns.
            bool match = false;
            if (dimensionValue.GetDimensionType() == FixtureDimensionType.Color)
            {
                match = (dimensionValue == Color);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.DefaultControls)
            {
                match = (dimensionValue == DefaultControls);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.FixtureType)
            {
                match = (dimensionValue == FixtureInfo.FixtureType);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Lamps)
            {
                match = (dimensionValue == Lamps);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.LampType)
            {
                match = (dimensionValue == LampType);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.MountingType)
            {
                match = (dimensionValue == MountingType);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Options)
            {
                match = (dimensionValue == Options);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Region)
            {
                match = (dimensionValue == Region);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Size)
            {
                match = (dimensionValue == Size);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Wattage)
            {
                match = (dimensionValue == Wattage);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.Family)
            {
                match = (dimensionValue == Family);
            }
            else if (dimensionValue.GetDimensionType() == FixtureDimensionType.FixtureLoadType)
            {
                match = (dimensionValue == FixtureLoadType);
            }

            return match;
        }


        /// <summary>
        /// Copies this fixture's dimensions onto target. FixtureInfo goes into the field first, so
        /// Lamps and Wattage on the target resolve their IDs against the same FixtureType. Base
        /// properties are copied last.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Cast to specific type
            BelridorFixture fixture = (BelridorFixture)target;

            // Copy specific child properties
            fixture.fixtureInfo = this.FixtureInfo;
            // The target already holds this fixture's family and type at this point. Each
            // UpdateDimension call below raises that property's change and marks the target dirty.
            fixture.UpdateDimension(LampType);
            fixture.UpdateDimension(FixtureLoadType);
            fixture.UpdateDimension(Lamps);
            fixture.UpdateDimension(Wattage);
            fixture.UpdateDimension(Size);
            fixture.UpdateDimension(DefaultControls);
            fixture.UpdateDimension(Options);
            fixture.UpdateDimension(MountingType);
            fixture.UpdateDimension(Color);
            fixture.UpdateDimension(Region);

            base.CopySingleChildPropertyInternal(target);
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // as yields null for any other type, so comparing with something other than a
            // BelridorFixture returns false instead of throwing.
            BelridorFixture compareFixture = cloneDomainObject as BelridorFixture;

            bool matches = false;

            if (compareFixture != null)
            {
                // A clone must match on Family, every dimension property, Color and Region, and on
                // whatever the base compares. FixtureType is not compared here directly.
                if (compareFixture.Family == Family &&
                    compareFixture.LampType == LampType &&
                    compareFixture.FixtureLoadType == FixtureLoadType&&
                    compareFixture.Lamps == Lamps &&
                    compareFixture.Wattage == Wattage &&
                    compareFixture.Size == Size &&
                    compareFixture.DefaultControls == DefaultControls &&
                    compareFixture.Options == Options &&
                    compareFixture.MountingType == MountingType &&
                    compareFixture.Color == Color &&
                    compareFixture.Region == Region &&
                    base.IsCloneOfInternal(cloneDomainObject))
                {
                    matches = true;
                }
            }

            return matches;
        }


        #endregion

        /// <summary>
        /// Writes this fixture's columns: LensID is always 0 for this kind, while ColorID and
        /// RegionID come from the current values. The same-named static WriteNullProperties methods
        /// of LedFixture, EcosystemEmbeddedFixture, LedClassicFixture and LSIFixture are called
        /// around these writes.
        /// </summary>
        protected override void WriteCustomFixtureSpecificProperties(IWriter writer)
        {
            LedFixture.WriteNullProperties(writer);
            writer.Write("LensID", (uint)0);
            writer.Write("ColorID", (uint)Color.ID);
            writer.Write("RegionID", (uint)Region.ID);

            EcosystemEmbeddedFixture.WriteNullProperties(writer);
            LedClassicFixture.WriteNullProperties(writer);
            LSIFixture.WriteNullProperties(writer);
        }

        /// <summary>
        /// Writes zero to each of the three columns that WriteCustomFixtureSpecificProperties fills
        /// with real values.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("LensID", (uint)0);
            writer.Write("ColorID", (uint)0);
            writer.Write("RegionID", (uint)0);
        }

        /// <summary>
        /// Reads the named property by reflection and, for the info-object types listed, returns
        /// its ID instead of the object; for example, a FixtureSize-typed property yields its ID.
        /// Other types, such as FixtureLampType or FixtureLoadType, come back as the object itself.
        /// A getter that throws InvalidLoadTypePropertyException makes this return null, and any
        /// other getter failure is rethrown.
        /// </summary>
        internal override object GetFixturePropertyValue(System.Reflection.PropertyInfo[] propertyInfos, int propertyIndex)
        {
            object propertyValue = null;
            try
            {
                // The property is found by name on GetType() rather than taken from the
                // PropertyInfo itself, so the value comes from this object's own runtime type.
                propertyValue = GetType().GetProperty(propertyInfos[propertyIndex].Name).GetValue(this, null);
                if (propertyValue != null)
                {
                    if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureInfo))
                    {
                        propertyValue = (propertyValue as FixtureInfo).Id;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(ModelInfo))
                    {
                        propertyValue = (propertyValue as ModelInfo).Id;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureWattageType))
                    {
                      propertyValue = (propertyValue as FixtureWattageType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureSize))
                    {
                      propertyValue = (propertyValue as FixtureSize).ID;
                     }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureColorType))
                    {
                      propertyValue = (propertyValue as FixtureColorType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureRegionType))
                    {
                      propertyValue = (propertyValue as FixtureRegionType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureOptions))
                    {
                      propertyValue = (propertyValue as FixtureOptions).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureMountingType))
                    {
                      propertyValue = (propertyValue as FixtureMountingType).ID;
                    }
                    else if (propertyInfos[propertyIndex].PropertyType == typeof(FixtureDefaultControls))
                    {
                      propertyValue = (propertyValue as FixtureDefaultControls).ID;
                    }
                }
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                if (!(ex.InnerException is InvalidLoadTypePropertyException))
                {
                    // throw; rethrows the same TargetInvocationException and keeps its stack
                    // trace.
                    throw;
                }
            }
            return propertyValue;
        }

        /// <summary>
        /// Imports from a map of column names to text. Starting from the current dimensions, each
        /// fixture-specific key present is parsed as an integer ID, looked up, placed in the
        /// dimension set and removed from the map, so the base import only sees the rest. A lookup
        /// returning null sets result to false, but processing continues. The set is applied only
        /// if every step succeeded and FixtureFilterInfoData accepts the combination.
        /// </summary>
        internal override bool InitializeFromCSVFile(Dictionary<string, string> propertiesMap)
        {
            FixtureInfo selectedFixtureInfo = null;
            bool result = true;

            // Keys missing from the map keep the fixture's current values.
            var fixtureDimensions = GetFixtureDimensions();

            //Check if there is a value for 'Wattage'
            if (propertiesMap.ContainsKey("Wattage"))
            {
                // Convert.ToInt32 throws FormatException for non-numeric text, and nothing here
                // catches it; only an unknown ID is reported through result.
                var tempLampWattage = (FixtureWattageType.FromID(Convert.ToInt32(propertiesMap["Wattage"])));

                if (tempLampWattage != null)
                {
                fixtureDimensions[FixtureDimensionType.Wattage] = tempLampWattage as FixtureWattageType;
                    }
                else
                {
                    result = false;
                }
                
                // The key is removed even when the lookup failed, so the base import never sees
                // it.
                propertiesMap.Remove("Wattage");
            }

            //Check if there is a value for 'FixtureInfo'
            if (propertiesMap.ContainsKey("FixtureInfo"))
            {
                // The FixtureInfo key sets both Family and FixtureType. selectedFixtureInfo stays
                // null when the key is missing, and that null is what the final validity check
                // receives.
                selectedFixtureInfo = FixtureInfo.FixtureInfoList.FirstOrDefault(info => info.Id == Convert.ToInt32(propertiesMap["FixtureInfo"]));

                if (selectedFixtureInfo != null)
                {
                    fixtureDimensions[FixtureDimensionType.Family] = selectedFixtureInfo.Family;
                    fixtureDimensions[FixtureDimensionType.FixtureType] = selectedFixtureInfo.FixtureType;
                }
                else
                {
                    result = false;
                }

                propertiesMap.Remove("FixtureInfo");
            }

            //Check if there is a value for 'Color'
            if (propertiesMap.ContainsKey("Color"))
            {
                var tempFixtureColorType = (FixtureColorType)(FixtureColorType.FromID(Convert.ToInt32(propertiesMap["Color"])));
                
                if (tempFixtureColorType != null)
                {
                    // Color and Region are not in GetFixtureDimensions, so these assignments add
                    // new keys to the dictionary rather than replace existing ones.
                    fixtureDimensions[FixtureDimensionType.Color] = tempFixtureColorType;
                }
                else
                {
                    result = false;
                }
                
                propertiesMap.Remove("Color");
            }

            //Check if there is a value for 'FixtureSize'
            string fixtureSizeKeyName = "FixtureSize";
            // Either column name is accepted, with FixtureSize preferred. When both are present,
            // FixtureSize is used and removed, and Size is left for the base import.
            if (!propertiesMap.ContainsKey("FixtureSize"))
            {
                fixtureSizeKeyName = "Size";
            }
            if (propertiesMap.ContainsKey(fixtureSizeKeyName))
            {
                var tempFixtureSize = InfoObjects.ModelInfo.FixtureSize.FromID(Convert.ToInt32(propertiesMap[fixtureSizeKeyName]));
                
                if (tempFixtureSize != null)
                {
                    fixtureDimensions[FixtureDimensionType.Size] = tempFixtureSize as FixtureSize;
                }
                else
                {
                    result = false;
                }
                
                propertiesMap.Remove(fixtureSizeKeyName);
            }

            //Check if there is a value for 'Region'
            if (propertiesMap.ContainsKey("Region"))
            {
                var tempFixtureRegionType = (FixtureRegionType)(FixtureRegionType.FromID(Convert.ToInt32(propertiesMap["Region"])));
                
                if (tempFixtureRegionType != null)
                {
                    fixtureDimensions[FixtureDimensionType.Region] = tempFixtureRegionType;
                }
                else
                {
                    result = false;
                }
                
                propertiesMap.Remove("Region");
            }

            //Check if there is a value for 'Options'
            if (propertiesMap.ContainsKey("Options"))
            {
                var tempFixtureOption = (FixtureOptions.FromID(Convert.ToInt32(propertiesMap["Options"])));

                if (tempFixtureOption != null)
                {
                    fixtureDimensions[FixtureDimensionType.Options] = tempFixtureOption;
                }
                else
                {
                    result = false;
                }
                
                propertiesMap.Remove("Options");
            }

            //Check if there is a value for 'MountingType'
            if (propertiesMap.ContainsKey("MountingType"))
            {
                var tempFixtureMountingType = (FixtureMountingType.FromID(Convert.ToInt32(propertiesMap["MountingType"])));

                if (tempFixtureMountingType != null)
                {
                    fixtureDimensions[FixtureDimensionType.MountingType] = tempFixtureMountingType;
                }
                else
                {
                    result = false;
                }
                
                propertiesMap.Remove("MountingType");
            }

            //Check if there is a value for 'DefaultControls'
            if (propertiesMap.ContainsKey("DefaultControls"))
            {
                var tempFixtureDefaultControls = (FixtureDefaultControls.FromID(Convert.ToInt32(propertiesMap["DefaultControls"])));

                if (tempFixtureDefaultControls != null)
                {
                    fixtureDimensions[FixtureDimensionType.DefaultControls] = tempFixtureDefaultControls;
                }
                else
                {
                    result = false;
                }
                
                propertiesMap.Remove("DefaultControls");
            }

            // ManufacturerModel is derived from the dimensions, so an imported value is dropped
            // instead of being passed to the base.
            if (propertiesMap.ContainsKey("ManufacturerModel"))
            {
                propertiesMap.Remove("ManufacturerModel");
            }

            // Lamps, LampType and FixtureLoadType are read again below, after this call, so any
            // change the base import made to them is included.
            if (!base.InitializeFromCSVFile(propertiesMap))
            {
                result = false;
            }

            if (result)
            {
            // These three come from the fixture's properties at this point rather than from the
            // map.
            fixtureDimensions[FixtureDimensionType.Lamps] = Lamps;
            fixtureDimensions[FixtureDimensionType.LampType] = LampType;
                fixtureDimensions[FixtureDimensionType.FixtureLoadType] = FixtureLoadType;

                // Validity is checked against selectedFixtureInfo, which is null when no
                // FixtureInfo key was given. Only an accepted combination is applied, each value
                // through UpdateDimension in dictionary order.
                if (FixtureFilterInfoData.Instance.ContainsFixtureFilterInfo(selectedFixtureInfo, fixtureDimensions))
                {
                    foreach (var dimension in fixtureDimensions.Values)
                    {
                        UpdateDimension(dimension);
                    }
                }
                else
                {
                    // On rejection the fixture keeps its previous dimensions, apart from whatever
                    // the base import already set.
                    result = false;
                }
            }

            // The fixture is added to the cache whatever the result, including after a failed
            // import.
            Cache.GetCache().Add(this);

            return result;
        }
        
        /// <summary>
        /// Sets dimensions from a model string. FixtureFilterInfoData decodes the string against
        /// the project's most common voltage into a list of dimensions, and each non-null entry
        /// except Family is applied through UpdateDimension. A FixtureType entry still replaces
        /// FixtureInfo through UpdateFixtureInfo, so skipping Family does not keep the old family.
        /// </summary>
        internal override void UpdateFixture(string manufacturerModel)
        {
			var fixtureDimensions = FixtureFilterInfoData.Instance.GetFixtureInfo(manufacturerModel, Project.Fetch().SelectedLocationMostCommonVoltage, false);
            
            fixtureDimensions.ForEach(dimension => {if ((dimension != null) 
                && (dimension.GetDimensionType() != FixtureDimensionType.Family)) {UpdateDimension(dimension);}});

        }

        #endregion Methods
    }
}
