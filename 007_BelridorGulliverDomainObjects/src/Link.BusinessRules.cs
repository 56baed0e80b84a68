/*
 * Ties every validation rule for link edits to its rule class through that class's Create method,
 * all from Link's static constructor. Most calls pair a command type (assign, assign and
 * re-arrange, wireless-sensor assign, move, re-order, split, paste) with the type it is checked
 * against (LinkNode, Enclosure, EnclosureDevice, Link, TLink or Domain) and a localized message
 * key. The rest bind a rule to a named Link property instead of a command. C# runs a static
 * constructor once, before the first Link instance is created or any static member is used. So
 * none of these rules, including those aimed at Domain, exist until something touches Link.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.Interfaces;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Services;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects;

    /// <summary>
    /// Defines a Belridor Network. Mostly used to interact with for device assignment.
    /// </summary>
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        #region Static Constructors

        /// <summary>
        /// Registers the business rules that apply to the <see cref="Link" /> class.
        /// </summary>
        static Link()
        {
            // The door-sensor limit takes the command type first and the target second, and keeps
            // that order in its paste, move and split calls further down. Both arguments are
            // typeof values, so a swapped pair still compiles, and only the order used by the
            // class's other calls shows which slot is which.
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            // An Enclosure assignment reuses the LinkNode message key, so the user sees one
            // wording whichever way the devices reach the link.
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            // Property rules use another overload: target type, the property name as a string, a
            // message key, then a lower and upper bound of the generic type. The string must match
            // the property exactly, because the compiler does not check it. No ushort exceeds
            // 65535, so the upper bound can never be passed, and only the lower bound of 1 can
            // turn a value such as 0 away.
            RangeValidationRules<ushort>.Create(typeof(Link), "SubnetAddress", StringResourceKeys.COMMON_RANGEVALIDATION_RULEVIOLATED, 1, 65535);
            // 0 and 255 are byte.MinValue and byte.MaxValue, so no byte value lies beyond these
            // bounds. The uniqueness and validation rules bound to SystemRFChannel further down do
            // the checks that can actually fail.
            RangeValidationRules<byte>.Create(typeof(Link), "SystemRFChannel", StringResourceKeys.COMMON_RANGEVALIDATION_RULEVIOLATED, 0, 255);
            // The generic argument must match the type of the bounds, here ushort with 0 and 5. A
            // repeater count of 6 therefore falls outside the range.
            RangeValidationRules<ushort>.Create(typeof(Link), "NumberOfRepeaters", StringResourceKeys.COMMON_RANGEVALIDATION_RULEVIOLATED, 0, 5);
            // AssignItemCommand on a Link target is checked for serial-number uniqueness, a free
            // address and compatibility here, and for the graphical colour association further
            // down. All of these take the command type first.
            SerialNumberUniqueForDevicesRule.Create(typeof(AssignItemCommand), typeof(Link), StringResourceKeys.SERIALNUMBER_UNIQUE_ERRORTEXT);
            IsAddressFreeOnLinkRule.Create(typeof(AssignItemCommand), typeof(Link), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            // Each command that can place a device on a link gets its own call in this
            // constructor. A new command of that kind would need its own pairs before any of these
            // checks applied to it.
            IsAddressFreeOnLinkRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(AssignItemCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            // SplitLinksCommand is checked against the Link being split, not against each device.
            // Most of its rules are gathered in one block further down.
            CanAssignFixtureOnStandAloneLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANT_CREATE_DEVICE_ASSIGNMENT_ON_LINK);
            // This rule class takes the target type first and the command type second, the reverse
            // of the call just above. The same holds for every call of the switch-leg,
            // remote-zone, NWK, DMX, Pico and IR, and occupancy and vacancy rules. When adding a
            // pair, copy the order the same class already uses.
            MaxAssignedZoneCountOnLink.Create(typeof(Link), typeof(AssignItemCommand), StringResourceKeys.ERRORMSG_MAX_NUMBER_OF_ZONES_EXCEDEED_DURING_DEVICE_ASSIGNMENT);
            MaxAssignedZoneCountOnLink.Create(typeof(Enclosure), typeof(AssignToLinkCommand), StringResourceKeys.ERRORMSG_MAX_NUMBER_OF_ZONES_EXCEDEED_DURING_DEVICE_ASSIGNMENT);
            // Serial-number uniqueness is tied to each command shown that brings a LinkNode onto a
            // link, including the wireless-sensor command, with one shared message key.
            SerialNumberUniqueForDevicesRule.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.SERIALNUMBER_UNIQUE_ERRORTEXT);
            SerialNumberUniqueForDevicesRule.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.SERIALNUMBER_UNIQUE_ERRORTEXT);
            SerialNumberUniqueForDevicesRule.Create(typeof(AssignWirelessSensorToRFLinkCommand), typeof(LinkNode), StringResourceKeys.SERIALNUMBER_UNIQUE_ERRORTEXT);
            // The RF temperature-sensor limit covers LinkNode assign and re-arrange here, and
            // moves onto a Link further down.
            MaxAllowedRFTempSensorOnOneLinkRule.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.MAX_ALLOWED_RF_TEMPERATURE_SENSOR_ON_ONE_LINK);
            MaxAllowedRFTempSensorOnOneLinkRule.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.MAX_ALLOWED_RF_TEMPERATURE_SENSOR_ON_ONE_LINK);
            // The first two calls use LinkNode as the target, but the move pair uses Link. That
            // matches the other move pairs in this constructor, which nearly all name Link as the
            // target.
            MaxNumOfNormalEmergencyOnStandaloneQS.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.QS_LINK_MAX_NUM_EMERGENCY_DIMMER_ERROR_MESSAGE);
            MaxNumOfNormalEmergencyOnStandaloneQS.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.QS_LINK_MAX_NUM_EMERGENCY_DIMMER_ERROR_MESSAGE);
            MaxNumOfNormalEmergencyOnStandaloneQS.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.QS_LINK_MAX_NUM_EMERGENCY_DIMMER_ERROR_MESSAGE);
            // With this pair, the stand-alone fixture rule covers moves as well as splits. Its
            // LinkNode assignment pairs come further down.
            CanAssignFixtureOnStandAloneLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANT_CREATE_DEVICE_ASSIGNMENT_ON_LINK);
            // Both LinkNode assignment paths share the layout-integrity message key for the
            // normal, emergency or thermostat rule.
            NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.COMMON_ERROR_MAINTAIN_BELRIDOR_LAYOUT_INTEGRITY);
            NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.COMMON_ERROR_MAINTAIN_BELRIDOR_LAYOUT_INTEGRITY);
            // The free-address check is repeated for assign, assign and re-arrange, and
            // wireless-sensor assignment of a LinkNode, and for Enclosure assignment. This is in
            // addition to the AssignItemCommand, move and split pairs.
            IsAddressFreeOnLinkRule.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            IsAddressFreeOnLinkRule.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            IsAddressFreeOnLinkRule.Create(typeof(AssignWirelessSensorToRFLinkCommand), typeof(LinkNode), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            IsAddressFreeOnLinkRule.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            // Compatibility is checked for each way a LinkNode or Enclosure reaches a link. The
            // Enclosure pair uses a different message key from the LinkNode pairs, so the text
            // shown depends on what was being assigned.
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.CLIENT_TO_COMPONENT_SELECTION_ERROR_MESSAGE_FOR_COMPONENTSTREAMER);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(AssignWirelessSensorToRFLinkCommand), typeof(LinkNode), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            // The restricted-in-system rule covers the same four command and target pairs as the
            // compatibility rule above, plus a move pair further down, all with one message key.
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_DEVICE_EXISTS_IN_SYSTEM_CANNOT_CONNECT_ON_ONE_LINK);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_DEVICE_EXISTS_IN_SYSTEM_CANNOT_CONNECT_ON_ONE_LINK);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_DEVICE_EXISTS_IN_SYSTEM_CANNOT_CONNECT_ON_ONE_LINK);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(AssignWirelessSensorToRFLinkCommand), typeof(LinkNode), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_DEVICE_EXISTS_IN_SYSTEM_CANNOT_CONNECT_ON_ONE_LINK);
            // The restricted-link-type rule is tied to Enclosure assignment here and to moves and
            // splits on a Link further down. The move and split pairs use the general
            // compatibility message key.
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.CLIENT_TO_COMPONENT_SELECTION_ERROR_MESSAGE_FOR_COMPONENTSTREAMER);
            // The paste checks here name TLink as the target. The occupancy and vacancy rule and
            // the Pico and IR rule put TLink first, while the door-sensor rule keeps its
            // command-first order.
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(TLink), typeof(PasteCommand), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(PasteCommand), typeof(TLink), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            MaxPicoIRWallControlsOnLink.Create(typeof(TLink), typeof(PasteCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            // UniqueName binds to the Link property named "Name". Like the range rules, it is
            // keyed by a property string rather than by a command.
            UniqueName.Create(typeof(Link), "Name", StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_LINK_NAME_EXISTS);
            // The NWK interface limit for stand-alone QS links covers LinkNode and Enclosure
            // assignment here, and moves and splits on a Link further down. Every call puts the
            // target type first.
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.NWK_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.NWK_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Enclosure), typeof(AssignToLinkCommand), StringResourceKeys.NWK_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            // The DMX limit repeats the NWK limit's command and target set, with its own message
            // key.
            MaxDMXOnStandAloneQSLink.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.DMX_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxDMXOnStandAloneQSLink.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.DMX_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxDMXOnStandAloneQSLink.Create(typeof(Enclosure), typeof(AssignToLinkCommand), StringResourceKeys.DMX_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            // The Pico and IR wall-control limit spans assign, re-arrange, Enclosure and
            // wireless-sensor assignment here. It also covers moves, splits, and paste on both
            // Link and TLink, always target first.
            MaxPicoIRWallControlsOnLink.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxPicoIRWallControlsOnLink.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxPicoIRWallControlsOnLink.Create(typeof(Enclosure), typeof(AssignToLinkCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxPicoIRWallControlsOnLink.Create(typeof(LinkNode), typeof(AssignWirelessSensorToRFLinkCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            // The daylight-sensor limit covers three assignment paths and the wireless-sensor path
            // here. Moves and splits follow further down with a Link target, command first.
            MaxDaylightSensorsOnLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_DAYLIGHTSENSORS_LINKDAYLIGHTSENSORS_OVERREACH_ERROR);
            MaxDaylightSensorsOnLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_DAYLIGHTSENSORS_LINKDAYLIGHTSENSORS_OVERREACH_ERROR);
            MaxDaylightSensorsOnLink.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.ERRORMSG_DAYLIGHTSENSORS_LINKDAYLIGHTSENSORS_OVERREACH_ERROR);
            MaxDaylightSensorsOnLink.Create(typeof(AssignWirelessSensorToRFLinkCommand), typeof(LinkNode), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            // The sensor link association limit covers LinkNode assign and re-arrange and moves
            // onto a Link, all with one message key.
            MaxSensorLinkAssociationsOnLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_AVL_OVERREACH_ERROR);
            MaxSensorLinkAssociationsOnLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_AVL_OVERREACH_ERROR);
            MaxSensorLinkAssociationsOnLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_AVL_OVERREACH_ERROR);
            // The 256-zone shade limit named for H48Q96 links is tied only to LinkNode assign and
            // re-arrange.
            Max256ZonesShadesOnH48Q96Link.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ADDRESS_SHADE_MAX_L256_NUMBER_OF_ZONES_ONH48Q96_OR_Q96_LINK);
            Max256ZonesShadesOnH48Q96Link.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ADDRESS_SHADE_MAX_L256_NUMBER_OF_ZONES_ONH48Q96_OR_Q96_LINK);
            // The occupancy and vacancy limit keeps the target-first order of its paste call
            // above. It covers LinkNode, Enclosure and wireless-sensor assignment.
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Enclosure), typeof(AssignToLinkCommand), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(LinkNode), typeof(AssignWirelessSensorToRFLinkCommand), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            // AddNewGraphicalLinkColorAssociationCommand is checked against the Link.
            // AssignItemCommand gets the same rule further down.
            GraphicalLinkColorAssociationCompatibleWithLink.Create(typeof(AddNewGraphicalLinkColorAssociationCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            // SystemRFChannel carries several property rules: the byte range above, this
            // frequency-channel uniqueness rule, the RF channel and subnet rule, and
            // LinkRFChannelValidationRule near the end. Each has its own message key.
            UniqueFrequencyChannelPerRFLink.Create(typeof(Link), "SystemRFChannel", StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_FREQUENCYCHANNEL_EXISTS);
            // Re-ordering is checked on the Link for ReOrderDevicesOnLinkCommand, and on each
            // LinkNode when devices are assigned and re-arranged in a single command.
            ValidateDeviceReorderingOnLink.Create(typeof(ReOrderDevicesOnLinkCommand), typeof(Link), StringResourceKeys.REORDER_DEVICES_ERROR);
            ValidateDeviceReorderingOnLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.REORDER_DEVICES_ERROR);
            // The multiple-associations sensor rule puts the target first. Its move pair further
            // down uses a message key of its own for moves.
            CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_CANNOTASSIGN_SENSOR_WITHMULTIPLEASSOCIATIONS_ONLINK);
            CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_CANNOTASSIGN_SENSOR_WITHMULTIPLEASSOCIATIONS_ONLINK);
            // Most move rules from here pair MoveAssignmentsOnLinkCommand with Link. Each class
            // keeps its own argument order, so within this block the target comes first in some
            // calls and second in others.
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.NWK_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxDMXOnStandAloneQSLink.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.DMX_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxPicoIRWallControlsOnLink.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxPicoIRWallControlsOnLink.Create(typeof(Link), typeof(PasteCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxDaylightSensorsOnLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_DAYLIGHTSENSORS_LINKDAYLIGHTSENSORS_OVERREACH_ERROR);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            // The zone-count limit for moves keeps the target first, as in every call of this
            // class.
            MaxAssignedZoneCountOnLink.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.ERRORMSG_MAX_NUMBER_OF_ZONES_EXCEDEED_DURING_DEVICE_ASSIGNMENT);
            MaxAllowedRFTempSensorOnOneLinkRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.MAX_ALLOWED_RF_TEMPERATURE_SENSOR_ON_ONE_LINK);
            // The switch-leg limit for power panel links is tied to moves here and to Enclosure
            // assignment further down, target first in both.
            MaxNumOfSwitchLegsOnPowerPanelLinkRule.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.ERRORMSG_MAXNUMBEROF_SWITCHLEGS_EXCEED_DURING_DEVICE_ASSIGNMENT_ERROR);
            SerialNumberUniqueForDevicesRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.SERIALNUMBER_UNIQUE_ERRORTEXT);
            // This move-only compatibility rule sits alongside the general
            // LinkNodeIsCompatibleWithLinkRule move pair a few calls below. The two use different
            // message keys.
            LinkCompatibilityForMovingAssignmentsRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE_FOR_MOVE_ASSIGNMENTS);
            CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_CANNOTASSIGN_SENSOR_WITHMULTIPLEASSOCIATIONS_DURING_MOVEASSIGNMENTSONLINK);
            // The single-room restriction is tied to moves here. Further down it also covers
            // LinkNode, EnclosureDevice and Enclosure assignment, splits, and paste on Domain.
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ASSIGNMENTRULE_COMMAND_ERROR_MESSAGE_DEVICE_EXISTS_IN_SYSTEM_CANNOT_CONNECT_ON_ONE_LINK);
            // Sensor and shade-group compatibility for moves use the Link target. Their LinkNode
            // assign and re-arrange pairs come further down.
            CannotAssignSensorToIncompatibleLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANT_CREATE_SENSOR_ASSIGNMENT_INCOMPATABLE_WITH_LINK);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_RADIORAWSHADE_GROUP_HAS_WRONG_ADDRESS);
            SensorCompatibleToStandAloneQSLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ADD_SENSORS_NOT_ALLOCATE_ON_STAND_ALONE_QSTAT_LINK_ERROR);
            // The remote-zone rule puts the target first. Its LinkNode assignment pairs and its
            // split pair follow below in the same order.
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITION_SENSOR_WITH_CCO_LOADS);
            // Sensor-to-link compatibility takes the command first, the opposite of the
            // remote-zone rule just above.
            CannotAssignSensorToIncompatibleLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANT_CREATE_SENSOR_ASSIGNMENT_INCOMPATABLE_WITH_LINK);
            CannotAssignSensorToIncompatibleLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANT_CREATE_SENSOR_ASSIGNMENT_INCOMPATABLE_WITH_LINK);
            // AssignPowerSupplyDeviceAndReArrange is checked against an EnclosureDevice. It gets
            // this shade-group rule here, and the single-room and power-supply output rules
            // further down.
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AssignPowerSupplyDeviceAndReArrange), typeof(EnclosureDevice), StringResourceKeys.ERRORMSG_TARGET_DEVICE_HAS_MAX_NUMBER_OF_DEVICES_ASSIGNED_AND_IS_NOT_ELIGIBLE_FOR_REVERSION);
            // Five single-room pairs follow, covering LinkNode, EnclosureDevice and Enclosure
            // targets, all with one message key.
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignWirelessSensorToRFLinkCommand), typeof(LinkNode), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignPowerSupplyDeviceAndReArrange), typeof(EnclosureDevice), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            // The partition-and-photo-sensor rule covers LinkNode and Enclosure assignment, moves,
            // and splits further down.
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITIONSENSOR_AND_PHOTOSENSOR_ON_SAME_DEVICE);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITIONSENSOR_AND_PHOTOSENSOR_ON_SAME_DEVICE);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITIONSENSOR_AND_PHOTOSENSOR_ON_SAME_DEVICE);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITIONSENSOR_AND_PHOTOSENSOR_ON_SAME_DEVICE);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_RADIORAWSHADE_GROUP_HAS_WRONG_ADDRESS);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_RADIORAWSHADE_GROUP_HAS_WRONG_ADDRESS);
            // Zone count for LinkNode assignment, with the target first like every call of this
            // class.
            MaxAssignedZoneCountOnLink.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.ERRORMSG_MAX_NUMBER_OF_ZONES_EXCEDEED_DURING_DEVICE_ASSIGNMENT);
            MaxAssignedZoneCountOnLink.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.ERRORMSG_MAX_NUMBER_OF_ZONES_EXCEDEED_DURING_DEVICE_ASSIGNMENT);
            // The stand-alone QS sensor rule covers LinkNode assignment here and moves and splits
            // on a Link.
            SensorCompatibleToStandAloneQSLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ADD_SENSORS_NOT_ALLOCATE_ON_STAND_ALONE_QSTAT_LINK_ERROR);
            SensorCompatibleToStandAloneQSLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ADD_SENSORS_NOT_ALLOCATE_ON_STAND_ALONE_QSTAT_LINK_ERROR);
            // The QS slider same-link rule covers both LinkNode assignment paths and, further
            // down, splits on a Link.
            AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_ALL_SLIDERS_ARE_ON_SAME_LINK_WITH_QS_SLIDER);
            AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_ALL_SLIDERS_ARE_ON_SAME_LINK_WITH_QS_SLIDER);
            // The stand-alone fixture rule gains its LinkNode assignment pairs here, next to its
            // split and move pairs above.
            CanAssignFixtureOnStandAloneLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANT_CREATE_DEVICE_ASSIGNMENT_ON_LINK);
            CanAssignFixtureOnStandAloneLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANT_CREATE_DEVICE_ASSIGNMENT_ON_LINK);
            // Enclosure assignment gets the switch-leg limit with the target first, matching the
            // order of its move pair.
            MaxNumOfSwitchLegsOnPowerPanelLinkRule.Create(typeof(Enclosure), typeof(AssignToLinkCommand), StringResourceKeys.ERRORMSG_MAXNUMBEROF_SWITCHLEGS_EXCEED_DURING_DEVICE_ASSIGNMENT_ERROR);
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR);
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR);
            // The HVAC controller rule and the ballast-interface rule below cover only LinkNode
            // assign and re-arrange. The ballast rule reuses the general compatibility message
            // key.
            HVACControllerAssignmentOverThermostatRule.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_HVAC_CONTROLLER_ASSIGNMENT_INVALID_BUT_POSSIBLE_WITH_THERMOSTAT);
            HVACControllerAssignmentOverThermostatRule.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_HVAC_CONTROLLER_ASSIGNMENT_INVALID_BUT_POSSIBLE_WITH_THERMOSTAT);
            CanAssignBallastInterfaceOnLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            CanAssignBallastInterfaceOnLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            // AssignItemCommand joins AddNewGraphicalLinkColorAssociationCommand for the graphical
            // colour check, both on a Link target.
            GraphicalLinkColorAssociationCompatibleWithLink.Create(typeof(AssignItemCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            // The processor-link slider limit puts the command first in all three calls. Its move
            // pair names LinkNode as the target.
            MaxNumOfSlidersOnProcessorLink.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_SLIDERS_LINKSLIDERS_OVERREACH_ERROR);
            MaxNumOfSlidersOnProcessorLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_SLIDERS_LINKSLIDERS_OVERREACH_ERROR);
            MaxNumOfSlidersOnProcessorLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_SLIDERS_LINKSLIDERS_OVERREACH_ERROR);
            // The partition-sensor-with-CCO-loads rule covers LinkNode re-arrange here, moves
            // above, and splits below.
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITION_SENSOR_WITH_CCO_LOADS);
            // Most split rules from here pair SplitLinksCommand with Link, so a split is checked
            // with much of the same rule set used for assigning and moving devices.
            SingleRoomLinkRestrictionsRule.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.QS_LINK_TYPE_NOT_SUPPORTED_MYROOMSYSTEM);
            IsAddressFreeOnLinkRule.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ADDRESS_FREE_ONLINK_ERROR_MESSAGE);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITIONSENSOR_AND_PHOTOSENSOR_ON_SAME_DEVICE);
            SensorCompatibleToStandAloneQSLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ADD_SENSORS_NOT_ALLOCATE_ON_STAND_ALONE_QSTAT_LINK_ERROR);
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            MaxDMXOnStandAloneQSLink.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.DMX_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.NWK_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxPicoIRWallControlsOnLink.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxAssignedZoneCountOnLink.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.ERRORMSG_MAX_NUMBER_OF_ZONES_EXCEDEED_DURING_DEVICE_ASSIGNMENT);
            MaxDaylightSensorsOnLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_DAYLIGHTSENSORS_LINKDAYLIGHTSENSORS_OVERREACH_ERROR);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            CannotAssignSensorToIncompatibleLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANT_CREATE_SENSOR_ASSIGNMENT_INCOMPATABLE_WITH_LINK);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_RADIORAWSHADE_GROUP_HAS_WRONG_ADDRESS);
            // LinkSupportedInChannelRule is used only with SplitLinksCommand in this constructor.
            LinkSupportedInChannelRule.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.LINKNODE_COMPATIBILITY_ERROR_MESSAGE);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_ALL_SLIDERS_ARE_ON_SAME_LINK_WITH_QS_SLIDER);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(SplitLinksCommand), typeof(Link), StringResourceKeys.ERRORMSG_CANNOT_ASSIGN_PARTITION_SENSOR_WITH_CCO_LOADS);
            // Power-supply output placement is checked for LinkNode re-arrange and for the
            // power-supply device command on an EnclosureDevice.
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ASSIGN_DEVICE_POWER_SUPPLY_OUTPUT);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(AssignPowerSupplyDeviceAndReArrange), typeof(EnclosureDevice), StringResourceKeys.ASSIGN_DEVICE_POWER_SUPPLY_OUTPUT);
            // These two paste rules target Domain, not a link type. Because they are tied here,
            // they exist only after Link's static constructor has run.
            SingleRoomLinkRestrictionsRule.Create(typeof(PasteCommand), typeof(Domain), StringResourceKeys.QS_LINK_NOT_SUPPORTED_WITH_OTHER_LINK_TYPE_ERROR_MESSAGE);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(PasteCommand), typeof(Domain), StringResourceKeys.MYROOM_SYSTEM_AND_OCCUPANCY_SENSORS_CANNOT_BE_ASSIGNED_ON_SAME_SYSTEM_ERROR);
            // The per-device TelneriaEli sensor limit covers LinkNode assign and re-arrange and
            // Enclosure assignment.
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof(AssignToLinkCommand), typeof(LinkNode), StringResourceKeys.ERRORMSG_MAXIMUMNUMBER_OF_TELNERIA_ELI_SENSORS_ASSIGNED_ONDEVICE_EXCEEDED);
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof(AssignAndReArrangeDevicesOnLink), typeof(LinkNode), StringResourceKeys.ERRORMSG_MAXIMUMNUMBER_OF_TELNERIA_ELI_SENSORS_ASSIGNED_ONDEVICE_EXCEEDED);
            MaximumAssignableTelneriaEliSensorsOnDeviceExceeded.Create(typeof(AssignToLinkCommand), typeof(Enclosure), StringResourceKeys.ERRORMSG_MAXIMUMNUMBER_OF_TELNERIA_ELI_SENSORS_ASSIGNED_ONDEVICE_EXCEEDED);
            // The RF channel and subnet rule is bound to both SystemRFChannel and SubnetAddress
            // with one message key. Edits to either property therefore fall under the same rule
            // and report the same text.
            RFChannelAndSubnetUniqueForRFLink.Create(typeof(Link), "SystemRFChannel", StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_RFCHANNEL_ALREADY_EXIST_ON_ANOTHER_RF_LINK);
            RFChannelAndSubnetUniqueForRFLink.Create(typeof(Link), "SubnetAddress", StringResourceKeys.ASSIGNMENTRULE_ERRORTEXT_RFCHANNEL_ALREADY_EXIST_ON_ANOTHER_RF_LINK);
            // The remote multi-controlled-zone rule covers LinkNode assign and re-arrange and
            // splits on a Link, with the target first.
            CanConnectMultiControlledZoneRemotely.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.MULTI_CONTROLLED_ZONE_DEVICES_NOT_ALLOWED_TO_CONNECT_DEVICES_REMOTELY);
            CanConnectMultiControlledZoneRemotely.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.MULTI_CONTROLLED_ZONE_DEVICES_NOT_ALLOWED_TO_CONNECT_DEVICES_REMOTELY);
            CanConnectMultiControlledZoneRemotely.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.MULTI_CONTROLLED_ZONE_DEVICES_NOT_ALLOWED_TO_CONNECT_DEVICES_REMOTELY);

            // Remote zone assignment on QSG covers the same pairs as the rule above, plus a move
            // pair, target first throughout.
            CanRemoteAssignZoneOnQSG.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR_MESSAGE);
            CanRemoteAssignZoneOnQSG.Create(typeof(LinkNode), typeof(AssignToLinkCommand), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR_MESSAGE);
            CanRemoteAssignZoneOnQSG.Create(typeof(Link), typeof(SplitLinksCommand), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR_MESSAGE);
            CanRemoteAssignZoneOnQSG.Create(typeof(Link), typeof(MoveAssignmentsOnLinkCommand), StringResourceKeys.MOVE_REMOTE_ZONE_IS_NOT_ALLOWED_ERROR_MESSAGE);

            // The repeater-on-processor rule is tied only to assign and re-arrange. It reuses the
            // message key of the Enclosure compatibility pair.
            CanAssignRepeaterOnProcessor.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.CLIENT_TO_COMPONENT_SELECTION_ERROR_MESSAGE_FOR_COMPONENTSTREAMER);
            // LinkRFChannelValidationRule is used in two forms: a command pair on LinkNode and a
            // property rule on SystemRFChannel, each with its own message key.
            LinkRFChannelValidationRule.Create(typeof(LinkNode), typeof(AssignAndReArrangeDevicesOnLink), StringResourceKeys.LINKRFCHANNEL_VALIDATION_FALIED_ERRORTEXT);
            LinkRFChannelValidationRule.Create(typeof(Link), "SystemRFChannel", StringResourceKeys.LINKRFCHANNEL_VALIDATION_FALIED);
        }

        #endregion
    }
}
