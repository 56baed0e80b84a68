/*
 * Registers the validation rules that domain-level commands are checked against, and builds the
 * default contents of a new project. The static constructor runs once and binds range rules to
 * domain properties such as occupancy levels and timeouts. It also binds link and device rules to
 * the commands that add standalone or prime links, merge links, reconnect assignments, add
 * processor systems and name things. The new-project constructor creates the root area first, then
 * time clocks, set points, a processor system placed by hierarchy type, domain modes, occupancy
 * defaults and emergency test groups. The parameterless constructor skips all of that, and two
 * properties load and cache time-clock data on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Types;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that represents the top level of the Domain Objects
    /// hierarchy.
    /// </summary>
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent,
            IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        #region Public Static Properties

        /// <summary>
        /// Enforced when using the default timeout.  This is 5, except when the
        /// rollback feature is supported.  Then it is 0.
        /// </summary>
        public static int MinWarningLevelTimeout => GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported() ? 0 : 5;

        /// <summary>
        /// Computed on every read from the configured product type, with the same expression as
        /// MinWarningLevelTimeout. The constructor writes this value into warningLevelTimeout, so a
        /// new domain starts on the lower edge of the registered range: 0 with rollback support,
        /// otherwise 5. This holds as long as the product type has not changed since the rules were
        /// registered.
        /// </summary>
        public static int DefaultWarningLevelTimeout => GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported() ? 0 : 5;

        #endregion

        #region Domain constructor and new domain stuff
        /// <summary>
        /// Starts at 100 for an object built by the parameterless constructor; the new-project
        /// constructor overwrites it with MaxOccupancyLevel.
        /// </summary>
        private int occupiedLevel = 100;
        /// <summary>
        /// These initial values apply to both constructors; the new-project constructor does not
        /// reassign this field, failureNotificationDelay or baseAddress.
        /// </summary>
        private bool allOccupancyGroupsHaveGlobalValue = true;
        private byte failureNotificationDelay = 2;
        private int baseAddress = 176;
        /// <summary>
        /// Allowed manual-timeout choices for each sensor kind. They are built once when the type
        /// initializes and wrapped read-only, so callers share the lists but cannot change them.
        /// The RF list holds four values: 1, 5, 15 and MaxManualTimeOutForWiredSensors.
        /// </summary>
        public static readonly ReadOnlyCollection<int> SensorManualTimeoutCollectionForRFSensors = new ReadOnlyCollection<int>(new List<int> { 1, 5, 15, MaxManualTimeOutForWiredSensors });
        /// <summary>
        /// Enumerable.Range takes a start and a count, so Range(8, 23) gives the 23 values 8
        /// through 30; the top value comes from the count, not from
        /// MaxManualTimeOutForWiredSensors.
        /// </summary>
        public static readonly ReadOnlyCollection<int> SensorManualTimeoutCollectionForWiredSensors = new ReadOnlyCollection<int>(Enumerable.Range(8, 23).ToList());
        /// <summary>
        /// Here the count equals MaxManualTimeOutForWiredSensors, so the list runs from 1 up to and
        /// including that maximum with no gaps.
        /// </summary>
        public static readonly ReadOnlyCollection<int> SensorManualTimeoutCollectionForThermostatSensors = new ReadOnlyCollection<int>(Enumerable.Range(1, MaxManualTimeOutForWiredSensors).ToList());
        /// <summary>
        /// Same shape as the RF list with 8 and 20 added, six values in all, ending at the wired
        /// maximum.
        /// </summary>
        public static readonly ReadOnlyCollection<int> SensorManualTimeoutCollectionForScreamingCowbirdSensors = new ReadOnlyCollection<int>(new List<int> { 1, 5, 8, 15, 20, MaxManualTimeOutForWiredSensors });

        /// <summary>
        /// Runs once, before the first Domain is built or any static member is used, so every rule
        /// below exists before the first instance is created. Each Create call ties a rule to a
        /// pair of types and a localized message key. A rule guards only the commands it is
        /// registered for, which is why rules such as IsAddressFreeOnLinkRule appear under several
        /// commands. The order of the two type arguments differs between rules but is the same for
        /// every call of a given rule, so copy it from an existing call when adding one.
        /// </summary>
        static Domain()
        {
            // Guards AddNewChildCommand on a Domain, the same command the instance constructor
            // uses to create the root area, with a limit on processor systems.
            BusinessRules.MaxNumOfProcessorSystemPerDomain.Create(typeof(Domain), typeof(AddNewChildCommand), I18NStringKey.Localize_Create_Max_of_16_Main_Repeater_per_project_12036);
            //To Create RangeValidationRules for DaliEmergencyDurationTestTimeout
            RangeValidationRules<int>.Create(typeof(Domain), "DaliEmergencyDurationTestTimeout", I18NStringKey.Localize_creates_an_error_when_the_value_does_not_lie_between_a_maximum_and_a_minimum_for_rule_boundaries_11075, 60, 65520, true);
            // The duration timeout must lie in 60..65520 (registered just above) and the function
            // timeout in 2..65535. Casting null to CultureBasedValueConverter selects the overload
            // that takes a converter while supplying none.
            RangeValidationRules<int>.Create(typeof(Domain), "DaliEmergencyFunctionTestTimeout", I18NStringKey.Localize_EnergyCodeProgression_34889, 2, 65535, (CultureBasedValueConverter)null, true);

            //To Create RangeValidationRules for sensor timeout
            RangeValidationRules<int>.Create(typeof(Domain), "SensorTimeout", I18NStringKey.Localize_creates_an_error_when_the_value_does_not_lie_between_a_maximum_and_a_minimum_for_rule_boundaries_11075, 0, MaxSensorTimeout, true);
            // SensorTimeout and AfterHoursTimeout both start at 0 in the constructor, which is the
            // lower bound of each range.
            RangeValidationRules<int>.Create(typeof(Domain), "AfterHoursTimeout", I18NStringKey.Localize_creates_an_error_when_the_value_does_not_lie_between_a_maximum_and_a_minimum_for_rule_boundaries_11075, 0, MaxAfterHoursTimeout, true);
            // The lower bound is read from MinWarningLevelTimeout once, here, and passed by value.
            // With rollback support the range is 0..15, otherwise 5..15, and a later change to the
            // product type does not alter the registered rule.
            RangeValidationRules<int>.Create(typeof(Domain), "WarningLevelTimeout", I18NStringKey.Localize_creates_an_error_when_the_value_does_not_lie_between_a_maximum_and_a_minimum_for_rule_boundaries_11075, MinWarningLevelTimeout, 15, true);

            // Fetched once and passed to both level rules, so occupied and unoccupied levels share
            // the range 0..MaxOccupancyLevel and the same list of allowed values.
            int[] values = OccupancyGroup.GetListOfValuesForOccupiedUnoccupiedLevel();

            // The constructor sets OccupiedLevel to MaxOccupancyLevel and UnoccupiedLevel to 0,
            // the two ends of this range.
            RangeValidationRules<int>.Create(typeof(Domain), "OccupiedLevel", I18NStringKey.Localize_creates_an_error_when_the_value_does_not_lie_between_a_maximum_and_a_minimum_for_rule_boundaries_11075, 0, MaxOccupancyLevel, values, true);
            RangeValidationRules<int>.Create(typeof(Domain), "UnoccupiedLevel", I18NStringKey.Localize_creates_an_error_when_the_value_does_not_lie_between_a_maximum_and_a_minimum_for_rule_boundaries_11075, 0, MaxOccupancyLevel, values, true);

            // Three rules guard AddNewProcessorSystemCommand: the multicast address, the subnet
            // against its mask, and the IP address. The third is registered against
            // ProcessorSystem rather than Domain.
            ValidateMultiCastIPAddressRule.Create(typeof(Domain), typeof(AddNewProcessorSystemCommand), I18NStringKey.Localize_creates_an_error_when_the_multicast_ipaddress_is_invalid_project_database_33192);
            ProcessorSystemAddressRangeChecking.Create(typeof(Domain), typeof(AddNewProcessorSystemCommand), I18NStringKey.Localize_Subnet_is_invalid_for_the_specified_subnet_mask_29318);
            ValidateIPAddressRule.Create(typeof(AddNewProcessorSystemCommand), typeof(ProcessorSystem), I18NStringKey.Localize_Creates_an_error_when_this_is_an_zero_filled_ipaddress_12137);
            //New rule added for task#45181
            UniqueName.Create(typeof(Domain), typeof(AddNewChildCommand), I18NStringKey.Localize_Creates_an_error_when_there_is_more_than_one_specification_scene_with_the_same_name_15513);

            // UniqueName is registered per command, so each add or merge path that names something
            // gets its own duplicate-name check; the space-type paths follow.
            UniqueName.Create(typeof(Domain), typeof(AddNewNaturalLightOptimizerShowCommand), I18NStringKey.Localize_Creates_an_error_when_there_is_more_than_one_NLO_show_with_the_same_name_36237);

            //New rule added for task#22441
            UniqueName.Create(typeof(Domain), typeof(AddNewSpaceTypeCommand), I18NStringKey.Localize_creates_an_error_when_there_is_more_than_one_specification_space_type_with_the_same_name_25800);

            UniqueName.Create(typeof(Domain), typeof(MergeSpaceTypesCommand), I18NStringKey.Localize_creates_an_error_when_there_is_more_than_one_specification_space_type_with_the_same_name_25800);
            // Color uniqueness is registered for adding a space type, not for
            // MergeSpaceTypesCommand.
            UniqueColor.Create(typeof(Domain), typeof(AddNewSpaceTypeCommand), I18NStringKey.Localize_Integration_Dao_UniqueNamesAndColor_Unique_space_type_color___27878);

            // From here through MaxSensorLinkAssociationsOnLink, the rules guard
            // ReconnectAssignmentsFromLinkCommand. They cover link compatibility, per-link
            // single-room limits, system restrictions on link nodes, and sensor associations.
            LinkCompatibilityForMovingAssignmentsRule.Create(typeof(ReconnectAssignmentsFromLinkCommand), typeof(Domain),
                                                                        I18NStringKey.Localize_CannotAssignDeviceOnLinkDueToCompatibilityIssue_27487);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectAssignmentsFromLinkCommand), typeof(Domain),
                                                                  I18NStringKey.Localize_the_maximum_number_of_FCUs_shade_controllers_ECUs_or_DIN_netbridge_per_link_have_been_reached_28154);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(ReconnectAssignmentsFromLinkCommand), typeof(Domain),
                I18NStringKey.
                    Localize_Only_keypad_DMX_IBX_TouchScreen_or_OccupancyVacany_Sensor_only_device_can_be_connected_on_a_comm_link_on_a_compatible_processor_33642);

            MaxSensorLinkAssociationsOnLink.Create(typeof(ReconnectAssignmentsFromLinkCommand), typeof(Domain),
                 I18NStringKey.Localize_All_sensors_on_this_link_must_have_zone_assignments_before_associations_can_be_established_33844);

            //Task#30299 - Create a standalone QS link
            //Standalone rule i.e not by slot
            BusinessRules.CanAssignFixtureOnStandAloneLink.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_fixtures_on_a_QS_standalone_link_without_communication_protocol_29692);

            // From the fixture rule above through CanRemoteAssignZoneOnQSG, every rule guards
            // AddNewStandaloneQSLinkAndAssignDevicesCommand. They cover addresses, device
            // compatibility, per-link device counts, sensors, shade groups, power supplies and
            // remote zone assignments.
            BusinessRules.CanAutoAssignStandaloneQSDevices.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_device_to_a_connected_type_standalone_QS_link_27484);

            // The address, compatibility and per-link count rules in this block recur under
            // MergeLinksCommand and AddNewMyRoomPrimeLinkAndAssignDevicesCommand. A rule
            // registered for one of these link commands is not applied to the others unless it is
            // registered there too.
            BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_the_address_is_not_free_on_Link_25465);

            BusinessRules.LinkNodeIsCompatibleWithLinkRule.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                    I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486);

            // These count rules take Domain first and the command second, unlike the address and
            // compatibility rules above.
            BusinessRules.MaxDMXOnStandAloneQSLink.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand),
                I18NStringKey.Localize_the_maximum_of_8_eco10_dimmers_eco1632_dimmers_DMXs_or_16_Flourescent_DIMs_per_standalone_QS_link_17965);

            BusinessRules.MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand),
                I18NStringKey.Localize_creates_an_error_when_a_standalone_QS_link_has_more_than_one_NWK_interface_17964);

            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand),
               I18NStringKey.Localize_creates_an_error_when_a_link_has_three_or_more_Pico_remotes_or_three_or_more_IR_remotes_assigned_29723);

            BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand),
                I18NStringKey.Localize_Creates_an_error_when_there_are_too_many_zones_on_a_standalone_link_27488);

            // MaxDaylightSensorsOnLink takes the command first, while
            // MaxOccVacSensorsCanBeAssignedOnLink below takes Domain first; each keeps its own
            // order in all three link blocks.
            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                    I18NStringKey.
                        Localize_creates_an_error_when_the_QS_Network_or_Wireless_link_exceeds_the_maximum_allowed_number_of_daylight_sensors_17889);

            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand),
                    I18NStringKey.
                    Localize_creates_an_error_when_the_QS_Network_or_Wireless_link_exceeds_the_maximum_allowed_number_of_motion_occupancy_and_vacancy_sensors_17888);

            BusinessRules.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(
                typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.
                    Localize_creates_an_error_when_or_nRadioRA_sensors_are_assigned_on_a_link_without_a_repeater_RadioRA_with_subnet_value_0_or_RadioRA3_with_subnet_value_0_or_HomeWorksQSNetwork_27491);

            // The sensor and shade-group rules are registered here with the standalone-link
            // message keys; their registrations under MergeLinksCommand further down use different
            // keys.
            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_sensor_to_a_connected_type_standalone_QS_link_27484);

            BusinessRules.CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_shade_group_to_this_type_of_standalone_QS_link_26813);

            BusinessRules.SensorCompatibleToStandAloneQSLink.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Creates_an_error_when_preset_fade_rate_values_are_missing_in_standalone_QS_link_27492);

            BusinessRules.CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_CCO_load_are_assigned_on_standalone_QSE_CI_NWK_link_27494);

            BusinessRules.CannotConnectDevicesOnRestrictedLinkType.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486);

            // On Standalone links, any device with zone associations will need to have
            // a M@S-R to be connected on a 121-WR processor.  See the Implementation doc.
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_the_maximum_number_of_FCUs_shade_controllers_ECUs_or_DIN_netbridge_per_link_have_been_reached_28154);

            // PowerSupplyLinkRestrictionsRule is registered only for this command.
            // LinkSupportedInChannelRule is registered here and for the prime-link command, but
            // not for MergeLinksCommand.
            BusinessRules.PowerSupplyLinkRestrictionsRule.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_power_supply_to_a_connected_type_standalone_QS_link_27484);

            BusinessRules.LinkSupportedInChannelRule.Create(typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_device_to_a_connected_type_standalone_QS_link_27484);

            //task#33804 QSG coupling can be done through remote assignment 
            BusinessRules.CanConnectMultiControlledZoneRemotely.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), I18NStringKey.Localize_one_or_more_remotely_route_zones_assigned_to_QS_sensors_are_multicontrolled_zones_29652);

            // Both remote-zone rules are registered only for the standalone-link command and take
            // Domain first.
            BusinessRules.CanRemoteAssignZoneOnQSG.Create(typeof(Domain), typeof(AddNewStandaloneQSLinkAndAssignDevicesCommand), I18NStringKey.Localize_qsg_remote_coupling_is_not_supported_33272);

            //End: Task#30299

            //Merge Links Feature rule registration
            BusinessRules.CanMergeLinksIntoSingleLink.Create(typeof(MergeLinksCommand), typeof(Domain),
                    I18NStringKey.Localize_Cannot_assign_device_to_a_connected_type_standalone_QS_link_27484);

            // From CanMergeLinksIntoSingleLink above through MaxSensorLinkAssociationsOnLink, the
            // rules guard MergeLinksCommand. Besides the shared link checks, this block adds
            // door-sensor limits, serial-number uniqueness across the merged devices, and limits
            // on sensors with multiple associations.
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(MergeLinksCommand), typeof(Domain),
                I18NStringKey.Localize_the_maximum_number_of_FCUs_shade_controllers_ECUs_or_DIN_netbridge_per_link_have_been_reached_28154);

            BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(MergeLinksCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_the_address_is_not_free_on_Link_25465);

            BusinessRules.LinkNodeIsCompatibleWithLinkRule.Create(typeof(MergeLinksCommand), typeof(Domain),
                    I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486);

            BusinessRules.CannotConnectDevicesOnRestrictedLinkType.Create(typeof(MergeLinksCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486);

            BusinessRules.IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(MergeLinksCommand), typeof(Domain),
                I18NStringKey.Localize_Only_keypad_DMX_IBX_TouchScreen_or_OccupancyVacany_Sensor_only_device_can_be_connected_on_a_comm_link_on_a_compatible_processor_33642);

            BusinessRules.MaxDMXOnStandAloneQSLink.Create(typeof(Domain), typeof(MergeLinksCommand),
                I18NStringKey.Localize_the_maximum_of_8_eco10_dimmers_eco1632_dimmers_DMXs_or_16_Flourescent_DIMs_per_standalone_QS_link_17965);

            BusinessRules.MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Domain), typeof(MergeLinksCommand),
                I18NStringKey.Localize_creates_an_error_when_a_standalone_QS_link_has_more_than_one_NWK_interface_17964);

            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(Domain), typeof(MergeLinksCommand),
               I18NStringKey.Localize_creates_an_error_when_a_link_has_three_or_more_Pico_remotes_or_three_or_more_IR_remotes_assigned_29723);

            BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof(Domain), typeof(MergeLinksCommand),
                I18NStringKey.Localize_Creates_an_error_when_there_are_too_many_zones_on_a_standalone_link_27488);

            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(MergeLinksCommand), typeof(Domain),
                    I18NStringKey.
                        Localize_creates_an_error_when_the_QS_Network_or_Wireless_link_exceeds_the_maximum_allowed_number_of_daylight_sensors_17889);

            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Domain), typeof(MergeLinksCommand),
                   I18NStringKey.
                    Localize_creates_an_error_when_the_QS_Network_or_Wireless_link_exceeds_the_maximum_allowed_number_of_motion_occupancy_and_vacancy_sensors_17888);

            //Task#47926 and 47927: Adding Door Sensor Device Type and adding Magnetic door sensor in Add Door Sensors Dialog.
            BusinessRules.MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(MergeLinksCommand), typeof(Domain),
                I18NStringKey.
                    Localize_creates_an_error_when_the_MyRoom_Prime_Link_exceeds_the_maximum_allowed_number_of_door_sensors_29702);

            // Registered for merges only, and the only rule here whose message key describes a
            // warning rather than an error.
            BusinessRules.SerialNumberUniqueForDevicesRule.Create(typeof(MergeLinksCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_warning_when_device_having_a_duplicate_hexidecimal_serial_number_is_assigned_on_new_link_25210);

            // The same compatibility rule also guards ReconnectAssignmentsFromLinkCommand near the
            // top of this constructor.
            BusinessRules.LinkCompatibilityForMovingAssignmentsRule.Create(typeof(MergeLinksCommand), typeof(Domain),
                            I18NStringKey.Localize_CannotAssignDeviceOnLinkDueToCompatibilityIssue_27487);

            //End: Merge Links Rule Registration

            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(MergeLinksCommand), typeof(Domain),
              I18NStringKey.Localize_cannot_connect_QSE_sensor_on_new_link_with_existing_assignments_on_incompatible_processor_21001);

            BusinessRules.CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(Domain), typeof(MergeLinksCommand),
                I18NStringKey.Localize_creates_an_error_when_a_sensor_has_multiple_association_and_wants_to_be_connected_on_a_364_link_not_capable_of_multiple_associations_33643);

            BusinessRules.CannotAssignShadeGroupToIncompatibleLink.Create(typeof(MergeLinksCommand), typeof(Domain),
               I18NStringKey.Localize_creates_an_error_when_a_link_has_one_or_more_shade_group_associated_and_wants_to_be_connected_to_a_link_which_is_not_capable_of_supporting_shade_group_associations_31548);

            BusinessRules.MaxSensorLinkAssociationsOnLink.Create(typeof(MergeLinksCommand), typeof(Domain),
                 I18NStringKey.Localize_All_sensors_on_this_link_must_have_zone_assignments_before_associations_can_be_established_33844);

            //Changes for US#25574: QSM-4081: Design User: Create a MyRoom(M@S-PRIME link) - Step 2: Assignment of M@S-PRIME link devices
            BusinessRules.CanAddMyRoomPrimeLink.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
               I18NStringKey.Localize_creates_an_error_when_the_maximum_number_of_MyRoomPRIME_Links_are_exhausted_27484);

            // This block guards AddNewMyRoomPrimeLinkAndAssignDevicesCommand and starts with
            // CanAddMyRoomPrimeLink above; that rule is also registered for plain
            // AddNewLinkCommand at the end.
            BusinessRules.LinkNodeIsCompatibleWithLinkRule.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486);

            BusinessRules.CannotConnectDevicesOnRestrictedLinkType.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
               I18NStringKey.Localize_creates_an_error_when_the_component_is_incompatible_with_link_27486);

            // On MyRoom Primelinks, any device with zone associations will need to have
            // a M@S-R to be connected on a 121-WR processor.  See the Implementation doc.
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_only_eight_or_more_QS_occupancy_sensors_are_assigned_on_one_link_for_M_at_S_Prime_Link_26484);

            //US#26115: MyRoom: Design User - Designer estimates the number of doors to support the predefined Room type for M@S-Prime Systems
            BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_more_than_12_QS_occupancy_and_vacancy_sensors_are_assigned_28416);

            //Task#31400/25456
            //Populate Discovered Device Information Based on Assignments on M@SPrime Link, changing signature as it will also be use for regular link
            BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_the_address_is_not_free_on_Link_25465);

            BusinessRules.CannotAssignSensorToIncompatibleLink.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain),
                I18NStringKey.Localize_Cannot_assign_sensor_to_a_connected_type_standalone_QS_link_27484);

            BusinessRules.MaxDMXOnStandAloneQSLink.Create(typeof(Domain), typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand),
                I18NStringKey.Localize_the_maximum_of_8_eco10_dimmers_eco1632_dimmers_DMXs_or_16_Flourescent_DIMs_per_standalone_QS_link_17965);

            BusinessRules.MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Domain), typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand),
                I18NStringKey.Localize_creates_an_error_when_a_standalone_QS_link_has_more_than_one_NWK_interface_17964);

            BusinessRules.MaxPicoIRWallControlsOnLink.Create(typeof(Domain), typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand),
               I18NStringKey.Localize_creates_an_error_when_a_link_has_three_or_more_Pico_remotes_or_three_or_more_IR_remotes_assigned_29723);

            BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof(Domain), typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand),
                I18NStringKey.Localize_Creates_an_error_when_there_are_too_many_zones_on_a_standalone_link_27488);

            BusinessRules.MaxDaylightSensorsOnLink.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand),
                typeof(Domain),
                I18NStringKey.
                    Localize_creates_an_error_when_the_QS_Network_or_Wireless_link_exceeds_the_maximum_allowed_number_of_daylight_sensors_17889);

            BusinessRules.MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Domain), typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand),
               I18NStringKey.
                   Localize_creates_an_error_when_the_QS_Network_or_Wireless_link_exceeds_the_maximum_allowed_number_of_motion_occupancy_and_vacancy_sensors_17888);
            //End#25456
            BusinessRules.LinkSupportedInChannelRule.Create(typeof(AddNewMyRoomPrimeLinkAndAssignDevicesCommand), typeof(Domain), I18NStringKey.Localize_Cannot_assign_device_to_a_connected_type_standalone_QS_link_27484);
            //US#25368: MyRoom: Defining M@S-Prime System - Design User creates a M@S - Prime project
            BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(AddNewLinkCommand), typeof(Domain),
                I18NStringKey.Localize_creates_an_error_when_more_than_12_QS_occupancy_and_vacancy_sensors_are_assigned_28416);

            // Plain AddNewLinkCommand gets only the occupancy-sensor rule above and this
            // link-count rule, not the address or compatibility rules of the other link commands.
            BusinessRules.CanAddMyRoomPrimeLink.Create(typeof(AddNewLinkCommand), typeof(Domain), I18NStringKey.Localize_creates_an_error_when_the_maximum_number_of_MyRoomPRIME_Links_are_exhausted_27484);
            // Takes no type pair or message key, unlike every other registration in this
            // constructor.
            BusinessRules.CannotTransferStandaloneQSLinks.Create();
        }
        #endregion Domain constructor and new domain stuff

        #region Create a new Domain
        /// <summary>
        /// Constructor that creates a new Domain with the specified name
        /// under the specified ProjectDomainObjectBase.
        /// </summary>
        /// <param name="name">Name to be assigned to the new Domain.</param>
        /// <param name="belridorParent">Belridor parent for this object.</param>
        private Domain(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.Domain, name, belridorParent)
        {
            //For Design team, daylighting compilation is always enabled from the time of domain constructor creation
            daylightingAlwaysEnabled = true;

            // Create the projects root Area
            AddNewChildCommand addNewChildCommand = new AddNewChildCommand(this, ObjectType.Area, stringManager.GetString(I18NStringKey.Localize_Area_7029));
            // Executing the command creates the root area. It has to run first because later steps
            // read RootArea.
            addNewChildCommand.Execute();
            Domain.AddNewTimeClock(stringManager.GetString(I18NStringKey.Localize_Default_Time_Clock_1070));
            AddDefaultFacadeList();
            AddDefaultTimeClockModes();
            // Runs before the set-point lookup below, so any definitions it creates are visible
            // there.
            DomainReferenceValues.GetInstance().CreateDefaultSetPoints(this);

            // Create children specific to the product type
            if (!IsUsingProcessorSystemBasedHierarchy)
            {
                // An extra area under the root is added only when the product type asks for one
                // and floor plans are not supported. For example, a floor-plan project gets only
                // the root area.
                if (GulliverConfiguration.Instance.ProductType.ShouldCreateAnAreaByDefault() &&
                   !GulliverConfiguration.Instance.IsProjectSupportFloorPlan)
                {
                    RootArea.AddNewArea();
                }

                //Setting daylighting setpoint as first daylighting setpoint to active by default
                if (GetDaylightingSetPointDefinitions().Count != 0)
                {
                    // The count check above guards index 0. With an empty list, the root area's
                    // ActiveTargetSetPoint is left untouched; otherwise the first definition
                    // becomes active.
                    RootArea.SetPropertyInternal("ActiveTargetSetPoint", GetDaylightingSetPointDefinitions()[0]);
                }

                // In this hierarchy the processor system is added to the Domain itself. The else
                // branch adds it under the root area instead and then calls
                // UpdateTimeclockforVacationMode.
                AddNewProcessorSystem();
            }
            else
            {
                RootArea.AddNewProcessorSystem();
                UpdateTimeclockforVacationMode();
            }

            // A security sequence is added only when IsSecurityModeSequenceUsed is true; the
            // vacation and bypass domain modes below are always added.
            if (this.IsSecurityModeSequenceUsed)
                this.ChildSequences.AddNew(ObjectType.SecurityModeSequence);

            this.ChildDomainModes.AddNew(ObjectType.VacationDomainMode);
            this.ChildDomainModes.AddNew(ObjectType.BypassDomainMode);

            // Backing fields are assigned directly. Occupied level goes to the maximum and
            // unoccupied level to 0, the two ends of the range registered for both, and the grace
            // period takes DefaultOccupancyGroupGracePeriod.
            occupiedLevel = Domain.MaxOccupancyLevel;
            sensorTimeout = 0;
            unoccupiedLevel = 0;
            gracePeriod = DefaultOccupancyGroupGracePeriod;
            preCondition = false;
            afterHoursTimeout = 0;
            // Uses the same expression as the rule's lower bound, so this is 0 with rollback
            // support and 5 otherwise, the smallest value the WarningLevelTimeout rule accepts.
            warningLevelTimeout = DefaultWarningLevelTimeout;

            // These three single children are set up only for a new domain; the parameterless
            // constructor does none of this.
            HyperionInfoSingleChild.SetNew();
            DummyFacingDirectionSingleChild.SetNew();
            DeviceFirmwareUpdateScheduleSingleChild.SetNew();

            daylightingToOff = false;
            // Sets emergency-test recurrences and timeouts and adds the test groups. The method is
            // internal, so it can also be called outside this constructor from within the
            // assembly.
            CreateDaliEmergencyTestGroupAndTimeClocks();
            CreateDefaultIntegrationCommandSet();
        }

        /// <summary>
        /// Resets the emergency-test settings to fixed values and appends seven test groups, one
        /// per function-test day. Existing groups are not removed, so each call adds seven more.
        /// </summary>
        internal void CreateDaliEmergencyTestGroupAndTimeClocks()
        {
            this.functionTestRecurrence = EmergencyTestRecurrence.Weekly;
            this.durationTestRecurrence = EmergencyTestRecurrence.Monthly;
            this.daliEmergencyProlongTime = EmergencyProlongTimeEnum.TwoMinutes;
            // Both values lie inside the ranges registered in the static constructor: 10080 in
            // 60..65520 for the duration test and 1440 in 2..65535 for the function test.
            this.daliEmergencyDurationTestTimeout = 10080;
            this.daliEmergencyFunctionTestTimeout = 1440;

            for (int i = 0; i < 7; i++)
            {
                DaliEmergencyTestGroup daliEmergencyTestGroup = AddNewDaliEmergencyTestGroup();
                // Adding 1 maps the loop counter 0..6 onto DayOfWeekType values 1..7, so each of
                // the seven groups gets a different function-test day.
                daliEmergencyTestGroup.FunctionTestDayOfWeek = (DayOfWeekType)(i + 1);
            }
        }
        #endregion

        /// <summary>
        /// Does no new-project setup. Only ObjectType is set, and fields keep their initializers
        /// (for example occupiedLevel 100 and failureNotificationDelay 2) until they are assigned
        /// elsewhere.
        /// </summary>
        private Domain()
        {
            ObjectType = ObjectType.Domain;
        }

        /// <summary>
        /// On first access the list is created under the name TimeClockModes and filled by Fetch.
        /// Every later access returns the cached list without fetching again.
        /// </summary>
        private TimeClockModeList ChildTimeClockModes
        {
            get
            {
                if (childTimeClockModes == null)
                {
                    childTimeClockModes = new TimeClockModeList(this, "TimeClockModes");
                    childTimeClockModes.Fetch();
                }
                return childTimeClockModes;
            }
        }
        /// <summary>
        /// On first access, finds the one child time clock whose type is VacationMode and caches
        /// it. Single throws when there is none or more than one; nothing is cached then, so the
        /// next access tries again. Once cached, later changes to the time clocks are not reflected
        /// here.
        /// </summary>
        public TimeClock VacationModeTimeClock
        {
            get
            {
                if (vacationModeTimeClock == null)
                    vacationModeTimeClock = GetChildTimeclocks().Single(p => p.TimeClockType == TimeClockType.VacationMode);
                return vacationModeTimeClock;

            }
        }
    }
}
