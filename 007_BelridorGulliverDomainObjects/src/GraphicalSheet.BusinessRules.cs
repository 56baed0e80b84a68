/*
 * Sets the sheet's default page size and registers every validation rule tied to the sheet type,
 * all inside the static constructor of this partial GraphicalSheet class. The CLR runs a static
 * constructor once, before the first instance is created or any static member is read, so every
 * rule below exists before any sheet or command is checked. There are two kinds of registration.
 * Property rules cover the sheet's name, floor height and activation state. Command rules each
 * pair a command type with GraphicalSheet, or sometimes GraphicalArea, and a localization key for
 * the failure message. The rule classes' Create methods keep whatever these calls produce; the
 * constructor holds no reference to any rule.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	///  Represents the graphical sheet. 
	/// </summary>
	public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
    {
        #region CTOR
        // Written here (the floor-height rule below names it): a decimal number with up to three decimals, the
        // precision the floor height is stored with (FloorSetting reads it back with GetDouble(value, 3)).
        private static readonly string AreaHeightRegularExpression = @"^[0-9]*(\.[0-9]{1,3})?$";

        //Static ctor needed for the class. It initializes the Business Rules for the DomainObject.
        //      and can be used as well for initializing some static variable. We need this ctor to register the business rule.
        static GraphicalSheet()
        {
            //Initialize the default Page size, this is important as this actual size in Pixels on screen.
            D_PAGE_SIZE = new System.Windows.Size(3264, 2112);
            //All the business rules should be initialize in the static constructor

            BusinessRules.UniqueName.Create(typeof(GraphicalSheet), DomainObjectPropertyNames.Name, Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Text.COMMON_AREA);

            // FloorHeight comes from PDMgrPropertyNames, not DomainObjectPropertyNames, and is
            // matched against AreaHeightRegularExpression with
            // BusinessRulesErrorCodeEnum.AREA_FLOOR_HEIGHT_INVALID passed as the error code. If
            // AreaHeightRegularExpression is a static field with an initializer, C# runs that
            // initializer before this constructor body, so it is already set here. Any exception
            // from this or a later Create call aborts the static constructor. After that, every
            // use of GraphicalSheet throws TypeInitializationException, so one failing call
            // disables the whole type.
            BusinessRules.StringValidationRules.Create(typeof(GraphicalSheet), Belridor.Gulliver.InfoObjects.PDMgrPropertyNames.FloorHeight, Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Area.DATA_ENTRY_VALIDATIONS_FLOOR_HEIGHT, AreaHeightRegularExpression, BusinessRulesErrorCodeEnum.AREA_FLOOR_HEIGHT_INVALID);
            // Reached through the qualified Gulliver.DomainObjects.BusinessRules path rather than
            // the bare BusinessRules prefix the neighbouring calls use. It is keyed on
            // ObjectActivationStatePropertyName, which belongs with the IObjectActivationState
            // interface this class implements.
            Gulliver.DomainObjects.BusinessRules.ValidateObjectActivationState.Create(typeof(GraphicalSheet), ObjectActivationStatePropertyName, Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_GV_SHEET_INACTIVE);

            #region DELETE Related RULES
            // The first three delete rules target GraphicalArea, not GraphicalSheet; the last rule
            // in this group targets GraphicalSheet again. Argument order differs by rule.
            // MaxNumberOfQSSliderInArea takes the command type first, while
            // ZoneNumberRangeChecking and MultipleDMXDevicesCannotControlOneArea take the target
            // type first. Each of these three keeps its order in every call in this constructor,
            // so copy an existing call of the same rule when adding one.
            BusinessRules.MaxNumberOfQSSliderInArea.Create(typeof(Gulliver.DomainObjects.Commands.DeleteGraphicalObjectAndAssociatedDomainObject), typeof(GraphicalArea), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_TOO_MANY_QS_SLIDERS);
            // Every ZoneNumberRangeChecking registration in this constructor uses
            // VALIDATION_ZONE_NUMBER_RANGE. The others cover fixture assignment, smart lamp,
            // switch leg group and control station adds, multi-shape move and area paste.
            BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalArea), typeof(Gulliver.DomainObjects.Commands.DeleteGraphicalObjectAndAssociatedDomainObject), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
            BusinessRules.MultipleDMXDevicesCannotControlOneArea.Create(typeof(GraphicalArea), typeof(Gulliver.DomainObjects.Commands.DeleteGraphicalObjectAndAssociatedDomainObject), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_MULTIPLE_DMX_DEVICES_CONTROLLING_ONE_AREA);
            // The same rule and message key are registered again for ReplaceCanvasChildItemCommand
            // in the REPLACE group.
            BusinessRules.CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(Gulliver.DomainObjects.Commands.DeleteGraphicalObjectAndAssociatedDomainObject), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_CANNOT_ADD_PROCESSOR_TOUCHSCREEN_LIMIT_REACHED);
            #endregion

            #region ADD Related RULES
            // Every rule in this group is tied to
            // AddNewGraphicalObjectAndAssociatedDomainObjectCommand. The same processor-system
            // limit and key are registered again for ReplaceCanvasChildItemCommand, so both adding
            // and replacing are covered.
            BusinessRules.MaxNumberOfProcessorsPerProcessorSystem.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_DEVICE_MAX_PROCESSORS_LIMIT_REACHED);
            // The name-uniqueness rules for areas, control stations, enclosures and sensors all
            // put GraphicalSheet first. Their message keys are command-name keys (ADD_AREA,
            // COMMAND_CS_ADD, COMMAND_SENSOR_ADD), except the enclosure rule, which uses
            // VALIDATION_ADD_ENCLOSURE_NAME.
            BusinessRules.AreaNameUniqueAtSameLevel.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Commands.ADD_AREA);
            // Uses COMMON_AREA, the same key the UniqueName rule on Name uses.
            BusinessRules.AddChildToAreaRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Text.COMMON_AREA);
            BusinessRules.ControlStationNameUniqueAtSameLevel.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ControlStation.COMMAND_CS_ADD);
            BusinessRules.EnclosureNameUniqueAtSameLevel.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_ENCLOSURE_NAME);
            // Shares VALIDATION_DOMAIN_OBJECT_MAX_OCCURRENCE_OF_TYPE with
            // SingleRoomLinkRestrictionsRule, here and in the replace group. Changing the text
            // behind that key changes the message for both rules.
            BusinessRules.MaxOneServerAndOneConnectBridgePerProject.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_DOMAIN_OBJECT_MAX_OCCURRENCE_OF_TYPE);
            // PartitionedAreaCannotHaveGrandChildren and MaxNumberOfHvacDevicesPerArea are
            // registered only for this add command and take the target type first.
            BusinessRules.PartitionedAreaCannotHaveGrandChildren.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_PARTITIONED_AREA_HAS_GRAND_CHILDREN);
            BusinessRules.SensorNameUniqueAtSameLevel.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sensor.COMMAND_SENSOR_ADD);
            BusinessRules.MaxNumberOfHvacDevicesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_CONTROL_STATION_MAX_ALLOWED_HVAC_PER_AREA);
            // VerifyAddorMoveAllowedInNonLeafArea is registered for six command types, all with
            // VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA. These are object add, control-station add,
            // replace, fixture assignment add, smart lamp add and switch leg group add.
            BusinessRules.VerifyAddorMoveAllowedInNonLeafArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA);
            BusinessRules.MaxNumberOfProcessorInArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ALLOWED_PROCESSOR_IN_AREA);
            BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_DOMAIN_OBJECT_MAX_OCCURRENCE_OF_TYPE);
            BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
            // CannotModifyTemplateInstanceRule is registered for nine commands with the same key.
            // Besides this one, they are control-station add, paste, fixture assignment add, smart
            // lamp add, switch leg group add, multi-shape move, area paste and shade switch leg
            // add.
            BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
			#endregion

			#region ADD/DELETE Related RULES
			// Every registration in this group is for an add command: control station, shade
			// switch leg, object-and-domain-object or smart lamp.
			BusinessRules.MaxNumberOfQSSliderInArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_TOO_MANY_QS_SLIDERS);
            BusinessRules.VerifyAddorMoveAllowedInNonLeafArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA);
			BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
            BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
            // Puts GraphicalSheet first and reuses IMPROPER_MERGE_OF_LOADS.
            // OnlySameWiringControlTypesCanBeMergedInLoad shows that same key for paste and
            // fixture assignment adds.
            BusinessRules.CanMergeReceptacleDevices.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.IMPROPER_MERGE_OF_LOADS);
			// VerifyThatAllFixtureAssignmentsResideInSameArea always takes the command type first.
			// It is registered here, for fixture assignment and switch leg group adds, and for
			// multi-shape move and area paste.
			BusinessRules.VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_LOADS_ASSIGNED_TO_DEVICE_MULTIPLE_AREAS);
			BusinessRules.CannotAddNewTouchScreenKeypad.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_KEYPAD_TOUCHSCREEN_LIMIT_REACHED);
			// CanAutoAssignDeviceOnLink is registered once per command type: these four add
			// commands and PasteAllCommand further down. A new add command is covered only by
			// adding its own line.
			BusinessRules.CanAutoAssignDeviceOnLink.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_NO_MORE_DEVICES_CAN_BE_ADDED_ON_LINK);
			BusinessRules.CanAutoAssignDeviceOnLink.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalShadeSwitchLegCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_NO_MORE_DEVICES_CAN_BE_ADDED_ON_LINK);
			BusinessRules.CanAutoAssignDeviceOnLink.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalObjectAndAssociatedDomainObjectCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_NO_MORE_DEVICES_CAN_BE_ADDED_ON_LINK);
			BusinessRules.CanAutoAssignDeviceOnLink.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSmartLampCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_NO_MORE_DEVICES_CAN_BE_ADDED_ON_LINK);
			#endregion
			#region REPLACE Related RULES
			// Every rule in this group is for ReplaceCanvasChildItemCommand except the
			// zones-per-area registration for AddNewGraphicalControlStationCommand that sits among
			// them.
			BusinessRules.MaxNumberOfQSSliderInArea.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_TOO_MANY_QS_SLIDERS);
			BusinessRules.VerifyAddorMoveAllowedInNonLeafArea.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA);
			BusinessRules.MaxOneServerAndOneConnectBridgePerProject.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_DOMAIN_OBJECT_MAX_OCCURRENCE_OF_TYPE);
			BusinessRules.MaxNumberOfProcessorInArea.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ALLOWED_PROCESSOR_IN_AREA);
			BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_DOMAIN_OBJECT_MAX_OCCURRENCE_OF_TYPE);
			BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
			// MaxNumberOfZonesPerArea always takes GraphicalSheet first and uses
			// VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA. It is registered for eight commands: replace,
			// control-station add, fixture assignment add, smart lamp add, switch leg group add,
			// multi-shape move, area paste and paste all.
			BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
			// A control-station add registration placed in the replace group. Control-station add
			// rules are also found in the ADD/DELETE group and both ADD CONTROL STATION groups, so
			// search by command type rather than region name.
			BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
			// IsAddressFreeOnLinkRule is registered only for replace in this constructor. It uses
			// a key from the Validation set rather than ErrorMessages.
			BusinessRules.IsAddressFreeOnLinkRule.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.OCCPID_ALLOCATED_MESSAGE);
			BusinessRules.CannotAddNewTouchScreenKeypad.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_KEYPAD_TOUCHSCREEN_LIMIT_REACHED);
			// A replace is checked against the same touchscreen-limit rule as a delete, with the
			// same key.
			BusinessRules.CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_CANNOT_ADD_PROCESSOR_TOUCHSCREEN_LIMIT_REACHED);
			// PhaseControlCompatibleForPhaseSelectableDevice and
			// IsAutoLoadTypeCompatibleWithSelectedDevice are registered for no command other than
			// replace.
			BusinessRules.PhaseControlCompatibleForPhaseSelectableDevice.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_PHASE_CONTROL_DEVICE_CANNOT_CHANGE_TYPE);
			BusinessRules.IsAutoLoadTypeCompatibleWithSelectedDevice.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_AUTO_LOAD_SENSOR_CHANGED);
			BusinessRules.MaxNumberOfProcessorsPerProcessorSystem.Create(typeof(Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_DEVICE_MAX_PROCESSORS_LIMIT_REACHED);
			#endregion

			#region MOVE Related RULES
			// Single-shape MoveGraphicalShapeCommand is tied to GraphicalArea here. The
			// multi-shape MoveGraphicalShapesCommand registration of the same rule uses
			// GraphicalSheet.
			BusinessRules.MaxNumberOfProcessorInArea.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapeCommand), typeof(GraphicalArea), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ALLOWED_PROCESSOR_IN_AREA);
			// Moves, both single- and multi-shape, and area paste use VALIDATION_MOVE_ROOMLINK.
			// Add and replace use the max-occurrence key for this same rule.
			BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapeCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MOVE_ROOMLINK);
			BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapeCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
			#endregion

			#region MOVE Multiple Shape Rules
			// Create is a static member of the generic class closed over PresetAssignment. A
			// different type argument would be a separate closed type with its own static members.
			// This closed form is also registered for fixture assignment add, switch leg group add
			// and area paste.
			BusinessRules.AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_NO_DEFAULT_PRESET);
            #endregion

            #region PASTE Rules
            // These rules are for PasteCommand only. PasteAreaCommand and PasteAllCommand are
            // separate types with their own groups below, so a rule added here does not reach
            // them.
            BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.PasteCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
            // ZoneAndShadeGroupMaxNumberRangeCheckForCloning is registered for paste and for no
            // other command.
            BusinessRules.ZoneAndShadeGroupMaxNumberRangeCheckForCloning.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ZONE_SHADEGROUP_EXCEEDED);
            BusinessRules.MaxNumberOfQSSliderInArea.Create(typeof(Gulliver.DomainObjects.Commands.PasteCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_TOO_MANY_QS_SLIDERS);
            BusinessRules.MaxNumberOfProcessorInArea.Create(typeof(Gulliver.DomainObjects.Commands.PasteCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ALLOWED_PROCESSOR_IN_AREA);
			// MaxNumFixturesPerLoad uses VALIDATIONS_CONTROL_STATION_MANY_FIXTURE_ON_LOAD for
			// paste and fixture assignment add. It uses VALIDATION_MAX_SHADES_PER_SHADE_GROUP for
			// shade switch leg add, so the message depends on the command.
			BusinessRules.MaxNumFixturesPerLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_CONTROL_STATION_MANY_FIXTURE_ON_LOAD);
            BusinessRules.OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.IMPROPER_MERGE_OF_LOADS);
			BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.PasteCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
			// ValidateFixtureLengthInCircuit is registered for paste and fixture assignment add,
			// both with MAX_LENGTH_EXCEEDED.
			BusinessRules.ValidateFixtureLengthInCircuit.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.MAX_LENGTH_EXCEEDED);
			BusinessRules.CannotAddNewTouchScreenKeypad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_KEYPAD_TOUCHSCREEN_LIMIT_REACHED);
            #endregion

            #region ADD Load Rules
            // Fixture assignment add rules, all for AddNewGraphicalFixtureAssignmentCommand. The
            // preset-assignment rule for the same command is in the ADD FIXTURE ASSIGNMENT group
            // further down.
            BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
            BusinessRules.OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.IMPROPER_MERGE_OF_LOADS);
            BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
            BusinessRules.ValidateFixtureLengthInCircuit.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.MAX_LENGTH_EXCEEDED);
            BusinessRules.MaxNumFixturesPerLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_CONTROL_STATION_MANY_FIXTURE_ON_LOAD);
            BusinessRules.VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_LOADS_ASSIGNED_TO_DEVICE_MULTIPLE_AREAS);
            // BallastAndFixtureCountWithinRangeForPFCLoads and
            // FixtureVoltageShouldBeSameWithinLoad are registered only for fixture assignment add.
            BusinessRules.BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_BA_FIXTURE_COUNT_EXCEEDED);
            BusinessRules.FixtureVoltageShouldBeSameWithinLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.INVALID_FIXTURE_VOLTAGE);
            // The message key is a literal string rather than a CommonStringKeys constant.
            // Renaming or searching the constants will not find it.
            BusinessRules.FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), "validation.mergeLoads.failureMessage");
            BusinessRules.VerifyAddorMoveAllowedInNonLeafArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA);
            // Called with only the two types and no message key, unlike every other registration
            // in this constructor.
            BusinessRules.SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand));
            // PowerAndVoltageCompatibleWithSwitchLegController and MaximumPowerLimitForEnclosure
            // are both registered for fixture assignment add and switch leg group add, with the
            // same keys each time.
            BusinessRules.PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.LOAD_POWER_VOLTAGE_TYPE_MISMATCH);
            BusinessRules.MaximumPowerLimitForEnclosure.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.LOAD_MAX_POWER_TOO_LARGE_FOR_ENCLOSURE);
            BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
            #endregion

            #region  ADD SmartLamp Rules
            // Smart lamp add rules. CanAutoAssignDeviceOnLink for AddNewGraphicalSmartLampCommand
            // is registered in the ADD/DELETE group, not here.
            BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSmartLampCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
            BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSmartLampCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
            BusinessRules.VerifyAddorMoveAllowedInNonLeafArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSmartLampCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA);
            BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSmartLampCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
            #endregion

            #region ADD Load Rules
            // Two groups share the region name ADD Load Rules. This one covers
            // AddNewGraphicalSwitchLegGroupCommand, and its preset rule is in the ADD SWITCH LEG
            // group below.
            BusinessRules.VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_LOADS_ASSIGNED_TO_DEVICE_MULTIPLE_AREAS);
            BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
			BusinessRules.PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.LOAD_POWER_VOLTAGE_TYPE_MISMATCH);
			BusinessRules.MaximumPowerLimitForEnclosure.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.LOAD_MAX_POWER_TOO_LARGE_FOR_ENCLOSURE);
			BusinessRules.VerifyAddorMoveAllowedInNonLeafArea.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ADD_INVALID_IN_NON_LEAF_AREA);
			BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
			BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
			#endregion

			#region MOVE Load Rules
			// The largest group, all for MoveGraphicalShapesCommand, the multi-shape move. The
			// occupancy-transmitter area rule for the same command is in its own group at the end
			// of the constructor.
			BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
			BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
			BusinessRules.MaxNumberOfQSSliderInArea.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_TOO_MANY_QS_SLIDERS);
			// OnlySameZoneLoadsCanBeAssignedOnDevice is registered only for multi-shape move. Area
			// paste, which otherwise repeats this group, does not register it.
			BusinessRules.OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_SENSOR_LAMP_LOAD_ASSIGNMENTS_ON_SINGLE_DEVICE);
			// MaxZonesPerLoopRule and CannotAssignIncompatibleSensorsOnSameSensorConnection take
			// the command type first. They are registered only for multi-shape move and area
			// paste.
			BusinessRules.MaxZonesPerLoopRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_DEVICE_MAX_ZONES_PER_LOOP);
			BusinessRules.CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sensor.INCOMPATIBLE_SENSOR_ASSIGNMENTS);
			// IsZoneInTheSameAreaAsSliderCSD takes GraphicalSheet first and is registered only for
			// multi-shape move and area paste.
			BusinessRules.IsZoneInTheSameAreaAsSliderCSD.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_QS_SLIDER_ASSIGNMENT_ON_MULTIPLE_AREA);
			BusinessRules.MultipleDMXDevicesCannotControlOneArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_MULTIPLE_DMX_DEVICES_CONTROLLING_ONE_AREA);
			BusinessRules.MaxNumberOfProcessorInArea.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ALLOWED_PROCESSOR_IN_AREA);
			BusinessRules.VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_LOADS_ASSIGNED_TO_DEVICE_MULTIPLE_AREAS);
			BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MOVE_ROOMLINK);
			BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
			// OutputsAndInputsForFCShouldBeInSameArea takes GraphicalSheet first and uses a
			// Validation key. Only multi-shape move and area paste register it.
			BusinessRules.OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(GraphicalSheet), typeof (Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_FLOORING_CONTACT_INPUT_OUTPUT_BETWEEN_MULTIPLE_AREA);
			// CannotAssignZonesOfDifferentAreaOnQSG uses VALIDATIONS_QUICKSTART_ASSIGNED_SAME_ZONE
			// for both commands it is registered with.
			BusinessRules.CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_QUICKSTART_ASSIGNED_SAME_ZONE);
			BusinessRules.AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_NO_DEFAULT_PRESET);
			BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
			// CanAssociateDeviceToArea is registered for multi-shape move and area paste.
			// CanThermostatTakeWholePowerFromPowerSupplyOutput follows and is registered for move
			// alone.
			BusinessRules.CanAssociateDeviceToArea.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_CANNOT_ASSIGN_DEVICES_IN_AREA);
            BusinessRules.CanThermostatTakeWholePowerFromPowerSupplyOutput.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_THERMOSTAT_LOAD_WARNING);
			#endregion

			#region PASTE Area Rules
			// This group repeats the multi-shape move group for PasteAreaCommand, with three
			// differences. It has no same-zone-loads rule and no thermostat rule, and it adds the
			// touchscreen keypad limit. A rule added to one of the two groups is not applied to
			// the other.
			BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
			BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
			BusinessRules.MaxNumberOfQSSliderInArea.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_TOO_MANY_QS_SLIDERS);
			BusinessRules.MaxZonesPerLoopRule.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_DEVICE_MAX_ZONES_PER_LOOP);
			BusinessRules.CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sensor.INCOMPATIBLE_SENSOR_ASSIGNMENTS);
			BusinessRules.IsZoneInTheSameAreaAsSliderCSD.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_QS_SLIDER_ASSIGNMENT_ON_MULTIPLE_AREA);
			BusinessRules.MultipleDMXDevicesCannotControlOneArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_MULTIPLE_DMX_DEVICES_CONTROLLING_ONE_AREA);
			BusinessRules.MaxNumberOfProcessorInArea.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_ALLOWED_PROCESSOR_IN_AREA);
			BusinessRules.VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_LOADS_ASSIGNED_TO_DEVICE_MULTIPLE_AREAS);
			BusinessRules.SingleRoomLinkRestrictionsRule.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MOVE_ROOMLINK);
			BusinessRules.ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VIRTUAL_ROOM_VERIFY_SENSOR_ASSIGNMENT);
			BusinessRules.OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(GraphicalSheet), typeof (Gulliver.DomainObjects.Commands.PasteAreaCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_FLOORING_CONTACT_INPUT_OUTPUT_BETWEEN_MULTIPLE_AREA);
			BusinessRules.CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_QUICKSTART_ASSIGNED_SAME_ZONE);
			BusinessRules.AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_NO_DEFAULT_PRESET);
			BusinessRules.MaxNumberOfZonesPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);
			BusinessRules.CanAssociateDeviceToArea.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_CANNOT_ASSIGN_DEVICES_IN_AREA);
			// CannotAddNewTouchScreenKeypad, with the same key, is also registered for
			// control-station add, replace and paste.
			BusinessRules.CannotAddNewTouchScreenKeypad.Create(typeof(Gulliver.DomainObjects.Commands.PasteAreaCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_ADD_CONTROL_STATION_KEYPAD_TOUCHSCREEN_LIMIT_REACHED);

			#endregion

			#region ADD SHADE SWITCH LEG
			// ShadeGroupNumberRangeChecking, ShadeWindowWidthWithInRange and
			// MaxNumberOfShadeGroupsPerArea are registered only for shade switch leg add.
			BusinessRules.ShadeGroupNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalShadeSwitchLegCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_SHADE_GROUP_NUMBER_RANGE);
			BusinessRules.MaxNumFixturesPerLoad.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalShadeSwitchLegCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_SHADES_PER_SHADE_GROUP);
			BusinessRules.CannotModifyTemplateInstanceRule.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalShadeSwitchLegCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sheet.VALIDATION_CANNOT_MODIFY_TEMPLATE_INSTANCE);
			BusinessRules.ShadeWindowWidthWithInRange.Create(typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalShadeSwitchLegCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_SHADE_MIN_MAX_WIDTH);
			BusinessRules.MaxNumberOfShadeGroupsPerArea.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalShadeSwitchLegCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_MAX_SHADE_GROUP_PER_AREA);
			#endregion

			#region ADD CONTROL STATION

			// Control-station add also gets ZoneNumberRangeChecking here.
			// MaxAssignedZoneCountOnLink is registered for it in the second ADD CONTROL STATION
			// group below.
			BusinessRules.ZoneNumberRangeChecking.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATION_ZONE_NUMBER_RANGE);
			#endregion

			#region ADD FIXTURE ASSIGNMENT

			// The preset-assignment rule for fixture assignment add, which sits apart from that
			// command's other rules.
			BusinessRules.AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalFixtureAssignmentCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_NO_DEFAULT_PRESET);
			#endregion
			#region ADD SWITCH LEG

			// The preset-assignment rule for switch leg group add, likewise separate from that
			// command's other rules.
			BusinessRules.AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.AddNewGraphicalSwitchLegGroupCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_NO_DEFAULT_PRESET);
			#endregion

			#region PASTE ALL RULES
			// PasteAllCommand gets only the three registrations in this group, and all three take
			// GraphicalSheet first.
			BusinessRules.CanAutoAssignDeviceOnLink.Create(typeof(GraphicalSheet), typeof(Gulliver.DomainObjects.Commands.PasteAllCommand),Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_NO_MORE_DEVICES_CAN_BE_ADDED_ON_LINK);
			// MaxAssignedZoneCountOnLink uses VALIDATION_MAX_ZONE_COUNT_ON_LINK_REACHED. It is
			// registered for paste all and control-station add.
			BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof (GraphicalSheet), typeof (Gulliver.DomainObjects.Commands.PasteAllCommand),Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_MAX_ZONE_COUNT_ON_LINK_REACHED);
			BusinessRules.MaxNumberOfZonesPerArea.Create(typeof (GraphicalSheet), typeof (Gulliver.DomainObjects.Commands.PasteAllCommand), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.ErrorMessages.VALIDATIONS_MAX_NUMBER_ZONES_PER_AREA);

			#endregion

			#region ADD CONTROL STATION
			BusinessRules.MaxAssignedZoneCountOnLink.Create(typeof (GraphicalSheet), typeof (Gulliver.DomainObjects.Commands.AddNewGraphicalControlStationCommand),Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Validation.VALIDATION_MAX_ZONE_COUNT_ON_LINK_REACHED);
			#endregion

			#region MOVE Multiple Shape Rule
			// Named through the Infrastructure.BusinessRuleFramework namespace rather than the
			// BusinessRules prefix used above. It takes the command type first and is registered
			// only for multi-shape move.
			Gulliver.Infrastructure.BusinessRuleFramework.AllSensorsAssignedToOccupancyTransmitterInSameAreaRule.Create(typeof(Gulliver.DomainObjects.Commands.MoveGraphicalShapesCommand), typeof(GraphicalSheet), Belridor.Gulliver.Infrastructure.I18N.CommonStringKeys.Sensor.OCCUPANCY_TX_SENSORS_IN_DIFFERENT_AREAS);
			#endregion
		}
		#endregion CTOR
	}
}
