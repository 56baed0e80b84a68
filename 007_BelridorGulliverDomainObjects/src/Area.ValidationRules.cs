/*
 * Binds every validation rule for areas to one trigger and one message key, all inside the static
 * constructor of the partial Area class. The runtime runs a static constructor once, before the
 * first Area is created or a static member of Area is read. So every registration is in place
 * before any command can touch an area. A trigger is one of three things: a command type, a
 * property name given as a string, or a boolean flag for audit rules. One command is checked by
 * many rules, and one rule usually appears once for each command it guards.
 */
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area : AssignableObjectBase, ISelfRecursive,
        IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>,
        IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>,
        IAssociationObject<Area, AreaTemplate>,
        IComponent,
        IAssociationObject<Area,GraphicalSheet>,
        ILampSettingsContainerOwner,
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
        IAreaBasedAssignableObject, ISpaceType, IObjectActivationState,
        ISharedSceneParent,
        IGloballyUniquelyIdentifiable,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        IInstanceDataProvider<AreaInstanceData>
    {
        #region Constructors

        /// <summary>
        /// Every registration runs inside the type initializer. An exception thrown by any Create
        /// call is therefore wrapped in a TypeInitializationException, and Area stays unusable for
        /// the rest of the process. Such a failure appears the first time any code touches Area,
        /// far from the call that caused it.
        /// </summary>
        static Area()
        {
            // Binds the processor-system nesting check to AddNewChildCommand only. Rule classes
            // take their arguments in different orders: this rule and AreaNameUniqueAtSameLevel
            // take the owner type first and the command second, while
            // MaxNumberOfProcessorsPerProcessorSystem and many others take the command first. Both
            // arguments are System.Type values, so the compiler may not catch a swapped pair. Copy
            // the order from an existing call of the same rule class.
            MaxNumOfProcessorSystemPerDomain.Create(
                typeof(Area),
                typeof(AddNewChildCommand),
                I18NStringKey.ProcessorSystems_error_nesting_a_processorsystem_inside_another_processorsystem);

            // First of four separate patterns on UserUniqueId, each with its own message key so
            // the text names the constraint that failed. With the C# escapes removed, the pattern
            // reads ^[\w\p{P}\s\p{S}]*$. Every character must be a word character, punctuation,
            // whitespace or a symbol, and the * lets the empty string through. "Room 1-A" passes,
            // while a control character such as U+0001 belongs to none of those classes and fails.
            StringValidationRules.Create(
                typeof(Area), "UserUniqueId",
                I18NStringKey.Commands_Add_New_Area_PublicName_Prohibited_Chars_Error,
                "^[\\w\\p{P}\\s\\p{S}]*$");

            // Forbids leading and trailing spaces. The three alternatives cover two or more
            // characters with a non-space at both ends, exactly one non-space character, and the
            // empty string. "Lobby" and "A" pass, while " Lobby" and "Lobby " fail every
            // alternative. Inner spaces are fine because .* accepts them.
            StringValidationRules.Create(
                typeof(Area), "UserUniqueId",
                I18NStringKey.Commands_Add_New_Area_PublicName_Begin_End_Error,
                "^\\S.*\\S$|^\\S$|^$");

            // The literal unescapes to ^[^\\\.]*$, a character class that excludes backslash and
            // dot anywhere in the value. "Floor.2" and "A\B" fail, while "Floor 2" and the empty
            // string pass.
            StringValidationRules.Create(
                typeof(Area), "UserUniqueId",
                I18NStringKey.Commands_Add_New_Area_PublicName_Not_A_File_Name_Error,
                "^[^\\\\\\.]*$");

            // Caps the value at ten characters: "Conference" (10) passes and "Conference1" (11)
            // fails. The lower bound of 0 means the empty string satisfies this pattern and the
            // three above, so none of these four rules rejects an empty UserUniqueId.
            StringValidationRules.Create(
                typeof(Area), "UserUniqueId",
                I18NStringKey.Commands_Add_New_Area_PublicName_Max_Length_Error,
                "^.{0,10}$");

            // Checks Name when the property itself changes. The same rule and message are bound
            // below to the add command and to each move command, covering both ways an area can
            // clash with siblings: a new name here, a new parent there.
            AreaNameUniqueAtSameLevel.Create(typeof (Area), "Name",
                                                 I18NStringKey.
                                                     Command_Sets_Name_Command_name_UniqueAtSameArea_Error);

            AreaNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewChildCommand),
                                                   I18NStringKey.
                                                       Command_Sets_Name_Command_name_UniqueAtSameArea_Error);

            // Tree move, graphical move and move-before-or-after are separate command types. Each
            // gets its own line here, and in most of the move checks further down.
            AreaNameUniqueAtSameLevel.Create(typeof(Area), typeof(MoveChildCommand),
                                                   I18NStringKey.
                                                       Command_Sets_Name_Command_name_UniqueAtSameArea_Error);

            AreaNameUniqueAtSameLevel.Create(typeof(Area), typeof(MoveGraphicalShapeCommand),
                                                   I18NStringKey.
                                                       Command_Sets_Name_Command_name_UniqueAtSameArea_Error);

            AreaNameUniqueAtSameLevel.Create(typeof(Area), typeof(MoveBeforeOrAfterChildCommand),
                I18NStringKey.Command_Sets_Name_Command_name_UniqueAtSameArea_Error);

            // Mixing processor types is checked only for AddNewAreaChildCommand; no move or paste
            // command is bound to this rule.
            CannotAddProcessorOfDifferentTypesInAProcessorSystem.Create(typeof(AddNewAreaChildCommand), typeof(Area),
                I18NStringKey.Device_Processors_Cannot_Add_Processor_Of_Different_Type_Inside_Processorsystem);

            // The processor-per-system limit is bound here and in the four calls below, to add,
            // tree move, graphical move, move-before-or-after and paste. All five use one message,
            // so each of those paths reports the same limit text.
            MaxNumberOfProcessorsPerProcessorSystem.Create(
                typeof(AddNewAreaChildCommand),
                typeof(Area),
                I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_Number_Of_Processors);

            // Move Command validation
            MaxNumberOfProcessorsPerProcessorSystem.Create(
                typeof(MoveChildCommand),
                typeof(Area),
                I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_Number_Of_Processors);

            MaxNumberOfProcessorsPerProcessorSystem.Create(
                typeof(MoveGraphicalShapeCommand),
                typeof(Area),
                I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_Number_Of_Processors);

            MaxNumberOfProcessorsPerProcessorSystem.Create(
                 typeof(MoveBeforeOrAfterChildCommand),
                 typeof(Area),
                 I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_Number_Of_Processors);

            // paste command validation
            MaxNumberOfProcessorsPerProcessorSystem.Create(
                typeof(PasteCommand),
                typeof(Area),
                I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_Number_Of_Processors);

            // Add new TouchScreenKeypad device validation
            CannotAddNewTouchScreenKeypad.Create( typeof(AddNewAreaChildCommand),
                typeof(Area),
                I18NStringKey.Commands_Add_New_Area_Child_Touch_Screen_Not_Create_On_Non_Main_Subarea);

            //paste validation
            CannotAddNewTouchScreenKeypad.Create( typeof(PasteCommand),
                typeof(Area),
                I18NStringKey.Commands_Add_New_Area_Child_Touch_Screen_Not_Create_On_Non_Main_Subarea);

            // Limits what a region may hold. The rule is bound to eight add commands in a row, one
            // for each kind of child: generic child, area child, processor system, sensor, shade,
            // shade group, shade switch leg and shape container. All eight share the same message,
            // and an add command for another kind of child would need its own line.
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewAreaChildCommand), typeof(Area),
                                                                       I18NStringKey.
                                                                           Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);

            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewChildCommand), typeof(Area),
                                                                       I18NStringKey.
                                                                           Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewProcessorSystemCommand), typeof(Area),
                                                                       I18NStringKey.
                                                                           Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewAreaChildSensorCommand), typeof(Area),
                                                                        I18NStringKey.
                                                                            Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewShadeCommand), typeof(Area),
                                                                       I18NStringKey.
                                                                           Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewShadeGroupToAreaCommand), typeof(Area),
                                                                       I18NStringKey.
                                                                           Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewShadeSwitchLegToAreaCommand), typeof(Area),
                                                                       I18NStringKey.
                                                                           Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);
            OnlyChildRegionAndProcessorSystemCanBeAddedToRegion.Create(typeof(AddNewShapeContainerCommand), typeof(Area),
                                                                                 I18NStringKey.
                                                                                     Region_Regionchild_Commands_Add_New_Error_NotPermittedAsChild);

            // Bound to the three move commands and to the two add commands at the end of this
            // group. All five use the same message key, the add paths included.
            ProcessorSystemCanOnlyExistsUnderRegionArea.Create(typeof(MoveChildCommand), typeof(Area),
                                                               I18NStringKey.
                                                                   Processorsystem_Processorsystem_Commands_Move_Error_NotInsideAPhysical);

            ProcessorSystemCanOnlyExistsUnderRegionArea.Create(typeof(MoveGraphicalShapeCommand), typeof(Area),
                                                   I18NStringKey.
                                                       Processorsystem_Processorsystem_Commands_Move_Error_NotInsideAPhysical);

            ProcessorSystemCanOnlyExistsUnderRegionArea.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area),
                                                               I18NStringKey.
                                                                   Processorsystem_Processorsystem_Commands_Move_Error_NotInsideAPhysical);

            ProcessorSystemCanOnlyExistsUnderRegionArea.Create(typeof(AddNewChildCommand), typeof(Area),
                                                               I18NStringKey.
                                                                   Processorsystem_Processorsystem_Commands_Move_Error_NotInsideAPhysical);

            ProcessorSystemCanOnlyExistsUnderRegionArea.Create(typeof(AddNewProcessorSystemCommand), typeof(Area),
                                                               I18NStringKey.
                                                                   Processorsystem_Processorsystem_Commands_Move_Error_NotInsideAPhysical);

            // The control-station-per-gang limit is checked on paste only; no add or move command
            // is bound to it here.
            MaxNumControlStationPerGang.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Commands_Paste_Error_CannotPasteCtrlStation);

            // Six bindings of one rule with two messages. The IsPartitioned property change, add
            // and paste report CannotConvertToPartitionedArea, while the three moves report
            // Add_ZoneArea_To_PartitionedArea_Error.
            PartitionedAreaCannotHaveGrandChildren.Create(typeof(Area), "IsPartitioned", I18NStringKey.CannotConvertToPartitionedArea);
            PartitionedAreaCannotHaveGrandChildren.Create(typeof(Area), typeof(AddNewChildCommand), I18NStringKey.CannotConvertToPartitionedArea);
            PartitionedAreaCannotHaveGrandChildren.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.CannotConvertToPartitionedArea);
            PartitionedAreaCannotHaveGrandChildren.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Add_ZoneArea_To_PartitionedArea_Error);
            PartitionedAreaCannotHaveGrandChildren.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.Add_ZoneArea_To_PartitionedArea_Error);
            PartitionedAreaCannotHaveGrandChildren.Create(typeof(Area), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.Add_ZoneArea_To_PartitionedArea_Error);

            // A second rule on the same IsPartitioned property, so a change to it runs both this
            // rule and the grandchildren rule above, each with its own message.
            OnlyNonLeafAreaCanBePartitioned.Create(typeof(Area),"IsPartitioned", I18NStringKey.OnlyNonLeafAreaCanBePartitioned);

            // Audit rules take a boolean where command rules take a trigger; both audit rules here
            // pass true.
            PartitionWallAllowedBetweenDifferentSubareasAuditRule.Create(typeof(Area), true,
                                                                         I18NStringKey.PartitionWallAllowedBetweenDifferentSubareas);

            PartitionWallAllowsUniqueCombinationOfSubareasAuditRule.Create(typeof(Area), true,
                                                                         I18NStringKey.PartitionWallAllowsUniqueCombinationOfSubareas);

            // IntegrationId is checked by its own rule on every change of that property.
            // UserUniqueId, by contrast, uses the four regex patterns above.
            ValidateIntegrationId.Create(typeof(Area), "IntegrationId", I18NStringKey.Invalid_Integration_Id);

            // General check on what may become a child of an area. It is bound to add and the
            // three moves, but not to paste.
            AddChildToAreaRule.Create(typeof(AddNewChildCommand), typeof(Area), I18NStringKey.Add_Child_To_Area_Error);
            AddChildToAreaRule.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Add_Child_To_Area_Error);
            AddChildToAreaRule.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Add_Child_To_Area_Error);
            AddChildToAreaRule.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area), I18NStringKey.Add_Child_To_Area_Error);
            // The message is passed as a string literal, not an I18NStringKey member, so the
            // compiler cannot check that the key exists. It is bound to add, tree move and
            // move-before-or-after; graphical move is not bound.
            CannotAddSheetDirectlyUnderRootArea.Create(typeof(AddNewChildCommand), typeof(Area), "areaTree.validation.floorPlanAreaAtTopLevelError");
            CannotAddSheetDirectlyUnderRootArea.Create(typeof(MoveChildCommand), typeof(Area), "areaTree.validation.floorPlanAreaAtTopLevelError");
            CannotAddSheetDirectlyUnderRootArea.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area), "areaTree.validation.floorPlanAreaAtTopLevelError");
            // Only the tree and graphical moves are bound to this switch-leg area check.
            SwitchLegWithAssociatedZonesCanNotBeMovedToDifferentArea.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Move_ShadeGroupSwitchLeg_With_Zoned_Shades_Error);
            SwitchLegWithAssociatedZonesCanNotBeMovedToDifferentArea.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Move_ShadeGroupSwitchLeg_With_Zoned_Shades_Error);

            // The type argument PresetAssignment selects the kind of assignment this generic rule
            // inspects. The same closed generic is bound further down with the same message to six
            // more commands: switch-leg add, tree move, paste, switch-leg group move, multi-zone
            // fixture update, and switch-leg-and-zone add.
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);

            //Validation to ensure zone no of moving object does not exceed max zone limit of any app instance in area
            ZoneNumberRangeChecking.Create(typeof (Area),typeof (AddNewChildCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_ZoneUpperOverLimit_Error);
            // Graphical move gets the zone number range check too, with the same message as add.
            // The rule is bound later to zonable moves, switch-leg group moves and multi-zone
            // fixture updates.
            ZoneNumberRangeChecking.Create(typeof (Area),typeof (MoveGraphicalShapeCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_ZoneUpperOverLimit_Error);

            // Shade group name uniqueness here, and number uniqueness and number range further
            // down, are checked only when a shade group is added through
            // AddNewShadeGroupToAreaCommand.
            ShadeGroupNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewShadeGroupToAreaCommand), I18NStringKey.Commands_Add_New_Area_Child_ShadeGroupNameUniqueAtSameLevel_Error);
            // The per-area zone limit is the most widely bound rule in this constructor. It covers
            // six commands here, then zonable moves, smart lamp and linear smart lamp moves,
            // switch-leg group moves, multi-zone fixture updates, switch-leg adds and emitter
            // adds, always with the same message. Max100ZonesPerArea further down is a separate
            // audit registration.
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(AddNewChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(AddNewAreaChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            // The per-area shade group limit is bound to seven commands. The shade-specific
            // commands AddNewShadeCommand and MoveShadeCommand appear next to the generic paste
            // and move commands because each one is its own command type.
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(AddNewShadeGroupToAreaCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(AddNewShadeCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(MoveShadeCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);
            // MoveGraphicalShapesCommand, the plural form, is bound only here. Every other
            // graphical-move registration in this constructor uses MoveGraphicalShapeCommand, so a
            // graphical-move check reaches multi-shape moves only if it is also bound to this
            // type.
            MaxNumberOfShadeGroupsPerArea.Create(typeof(Area), typeof(MoveGraphicalShapesCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfShadeGroupsPerArea_Error);

            // The HVAC device limit covers only area-child add and tree move. The HVAC zone limit
            // below uses one message for add, and a second message for graphical move, tree move
            // and paste.
            MaxNumberOfHvacDevicesPerArea.Create(typeof(Area), typeof(AddNewAreaChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfHvacDevicesPerArea_Error);
            MaxNumberOfHvacDevicesPerArea.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfHvacDevicesPerArea_Error);
            MaxNumberOfHvacZonesPerArea.Create(typeof(Area), typeof(AddNewChildCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfHvacZonesPerArea_Error);
            MaxNumberOfHvacZonesPerArea.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.Commands_MoveHvacZoneSensorGraphicalShapeCommand_MaximumNumOfHvacZonesPerArea_Error);
            MaxNumberOfHvacZonesPerArea.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Commands_MoveHvacZoneSensorGraphicalShapeCommand_MaximumNumOfHvacZonesPerArea_Error);
            MaxNumberOfHvacZonesPerArea.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Commands_MoveHvacZoneSensorGraphicalShapeCommand_MaximumNumOfHvacZonesPerArea_Error);

            ShadeGroupNumberUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewShadeGroupToAreaCommand), I18NStringKey.Commands_Add_New_Area_Child_ShadeGroupNumberUniqueAtSameLevel_Error);

            //Validation to ensure the Timed Shade Group number is within its valid range
            ShadeGroupNumberRangeChecking.Create(typeof(Area), typeof(AddNewShadeGroupToAreaCommand), I18NStringKey.Commands_Add_New_ShadeGroup_IllegalInput_ShadreaChildShgrNo);
            // Automatic assignment to a link is checked here for three shade adds, and later for
            // smart lamps, area children and paste. Paste alone uses
            // Unable_To_Assign_Load_On_Paste_Info_Message_ID; the others share one message.
            CanAutoAssignDeviceOnLink.Create(typeof(Area), typeof(AddNewShadeGroupToAreaCommand), I18NStringKey.Unable_To_Assign_Load_Info_Message_ID);
            CanAutoAssignDeviceOnLink.Create(typeof(Area), typeof(AddNewShadeCommand), I18NStringKey.Unable_To_Assign_Load_Info_Message_ID);
            CanAutoAssignDeviceOnLink.Create(typeof(Area), typeof(AddNewShadeSwitchLegToAreaCommand), I18NStringKey.Unable_To_Assign_Load_Info_Message_ID);
            // DuplicateCommand is bound only to this rule in this constructor, while PasteCommand
            // is bound to many.
            CanAssignDevicesToExistingDeviceProcessor.Create(typeof(Area), typeof(DuplicateCommand), I18NStringKey.Device_Processors_Can_Not_Duplicate_DevicesToExistingDeviceProcessor);
            // Partition wall names are checked on AddNewChildCommand only.
            PartitionWallNameUniqueAtSameAreaRule.Create(typeof(Area), typeof(AddNewChildCommand), I18NStringKey.Command_AddNewPartitionWall_NameUniqueAtSameArea);

            // These two calls take no arguments, so the target type, trigger and message are all
            // chosen inside the rule classes. AllOccVacSensorsInAreaAreDisabled and
            // ValidateAreaDevicesSpanningAcrossMultipleAthenaSystems near the end have the same
            // form.
            AreaWithDaylightingAlwaysEnabledAndDaylightingScenes.Create();
            AreaWithDaylightingAlwaysEnabledAndPresetAssignmentsOfDaylightingType.Create();

            // Two paste checks: one for zone and shade group numbers on cloned content, one for
            // fixture length in a circuit. The fixture length check is bound again to the
            // multi-zone fixture update.
            ZoneAndShadeGroupMaxNumberRangeCheckForCloning.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Validation_Check_ZoneNumbers_On_Cloning);
            ValidateFixtureLengthInCircuit.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Invalid_FixtureLength_In_Circuit);

            // The one-server-and-one-bridge limit is bound to area-child add here and to paste
            // further down, both with the same message.
            MaxOneServerAndOneConnectBridgePerProject.Create(typeof(AddNewAreaChildCommand),
                                                                typeof(Area),
                                                                I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_One_Server_And_Connect_Bridge);

            // UpdateHyperionOverrideParameterCommand<T> is a different command type for each
            // settings type T, so each closed generic needs its own registration. Range checks are
            // bound for all four settings types. The visor-position check is bound only for shadow
            // and brightness settings, each with its own message key.
            HyperionOverrideParameterRangeValidations<HyperionShadowSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionShadowSettings>),
                                                    typeof(Area),
                                                    I18NStringKey.Invalid_Override_Param_Value);

            ValidateOverrideVisorPositions<HyperionShadowSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionShadowSettings>),
                                                    typeof(Area),
                                                    I18NStringKey.Validate_Override_Param_Visor_Position);

            HyperionOverrideParameterRangeValidations<HyperionBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionBrightnessSettings>), 
                                                    typeof(Area),
                                                    I18NStringKey.Invalid_Override_Param_Value);

            ValidateOverrideVisorPositions<HyperionBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionBrightnessSettings>),
                                                    typeof(Area),
                                                    I18NStringKey.Validate_Brightness_Override_Param_Visor_Position);

            HyperionOverrideParameterRangeValidations<HyperionIndirectBrightnessSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionIndirectBrightnessSettings>),
                                                    typeof(Area),
                                                    I18NStringKey.Invalid_Override_Param_Value);

            HyperionOverrideParameterRangeValidations<HyperionHoldVisorOverrideSettings>.Create(typeof(UpdateHyperionOverrideParameterCommand<HyperionHoldVisorOverrideSettings>),
                                                    typeof(Area),
                                                    I18NStringKey.Invalid_Override_Param_Value);

            // Only the command that adds time-clock verification settings is bound to this
            // sensor-compatibility rule.
            TimeClockVerificationSettingsAssignedToCompatibleSensor.Create(typeof(Area), typeof(AddNewTimeClockVerificationSettingsCommand), I18NStringKey.Command_TimeClockVerificationSettings_SensorsMustBeLevel2OrLevel3);

            // Lamp settings updates use the same order as the Hyperion checks above: command type
            // first, then Area.
            LampSettingsRangeValidations.Create(typeof(UpdateLampSettingsCommand), typeof(Area),
                                                    I18NStringKey.Invalid_Lamp_Settings_Value);

            //Validation to check whether attributes on DaylightingSettings and Area (like Area.DisableDaylighting) are compatible with DaylightingSettings in Areascene
            DaylightingSettingsOnAreaSceneRules.Create(typeof(Area), "MinimumLightLevel", I18NStringKey.Param_Not_Compatible);
            // The same compatibility rule is bound to MinimumLightLevel above and to TurnOffLevel
            // and TargetLightLevel here. A change to any of the three light levels runs the same
            // check with the same message.
            DaylightingSettingsOnAreaSceneRules.Create(typeof(Area), "TurnOffLevel", I18NStringKey.Param_Not_Compatible);
            DaylightingSettingsOnAreaSceneRules.Create(typeof(Area), "TargetLightLevel", I18NStringKey.Param_Not_Compatible);

            // The slider limit per area is bound to area-child add, graphical move, paste and tree
            // move. It is not bound to move-before-or-after, which the processor limit below does
            // include.
            MaxNumberOfQSSliderInArea.Create(typeof(AddNewAreaChildCommand), typeof(Area), I18NStringKey.Connect_Command_AreaLevel_Max_Number_Of_Sliders);
            MaxNumberOfQSSliderInArea.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Connect_Command_AreaLevel_Max_Number_Of_Sliders);
            MaxNumberOfQSSliderInArea.Create(typeof(PasteCommand), typeof(Area), I18NStringKey.Connect_Command_AreaLevel_Max_Number_Of_Sliders);
            MaxNumberOfQSSliderInArea.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Connect_Command_AreaLevel_Max_Number_Of_Sliders);

            // The per-area processor limit is bound to five commands, all reporting the
            // Athena_RequestStation_PanelValidationMessage key.
            MaxNumberOfProcessorInArea.Create(typeof(AddNewAreaChildCommand), typeof(Area), I18NStringKey.Athena_RequestStation_PanelValidationMessage);
            MaxNumberOfProcessorInArea.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Athena_RequestStation_PanelValidationMessage);
            MaxNumberOfProcessorInArea.Create(typeof(PasteCommand), typeof(Area), I18NStringKey.Athena_RequestStation_PanelValidationMessage);
            MaxNumberOfProcessorInArea.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Athena_RequestStation_PanelValidationMessage);
            MaxNumberOfProcessorInArea.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area), I18NStringKey.Athena_RequestStation_PanelValidationMessage);

            // Bound to tree moves only.
            CanProgramAreaAndZoneOnSamePreset.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Cannot_Add_Zone_In_Area_With_Space_Type);

            // SingleRoomLinkRestrictionsRule is bound to many commands across this constructor,
            // and the message key depends on the command. Paste, move-before-or-after and assign
            // share the key used here.
            SingleRoomLinkRestrictionsRule.Create(typeof(PasteCommand), typeof(Area), I18NStringKey.Single_Room_Link_Restrictions_Error);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area), I18NStringKey.Single_Room_Link_Restrictions_Error);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignItemCommand), typeof(Area), I18NStringKey.Single_Room_Link_Restrictions_Error);
            // Sensor-connection compatibility is checked on tree and graphical moves only.
            CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Cannot_Assign_Individual_Occ_Vac_Sensors_On_Same_Sensor_Connection_Of_OccVac_Sensor);
            CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Cannot_Assign_Individual_Occ_Vac_Sensors_On_Same_Sensor_Connection_Of_OccVac_Sensor);

            // The slider-to-zone area check here and the DMX single-controller check below are
            // each bound to tree and graphical moves.
            IsZoneInTheSameAreaAsSliderCSD.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.SliderToZoneSameAreaValidationError_Title);
            IsZoneInTheSameAreaAsSliderCSD.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.SliderToZoneSameAreaValidationError_Title);

            MultipleDMXDevicesCannotControlOneArea.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.MultipleDMXDevicesCannotControlOneAreaValidationError_Title);
            MultipleDMXDevicesCannotControlOneArea.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.MultipleDMXDevicesCannotControlOneAreaValidationError_Title);

            // Tunable fixture grouping is checked on paste only.
            TunableFixtureMustBeInFixtureGroup.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Validation_Message_For_Connect_Busdevice_And_Tunable_Fixture_Expand_All);

            // Preset names are checked when a preset is added. The shared-scene limit further down
            // is bound to the same AddNewPresetCommand.
            PresetNameUniqueAtSameLevel.Create(typeof (Area), typeof(AddNewPresetCommand), I18NStringKey.AddNewPreset_InvalidStyle);

            // This call and the others up to CanRemoteAssignZoneOnQSG guard
            // MoveZonablesToZoneCommand. Moving zonables into a zone is checked for zone number
            // range, loads per link, switch-leg compatibility and count, load type, PFC mixing,
            // same-area outputs and inputs, zones per loop, multi-control, remote assignment and
            // per-area zone count.
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(MoveZonablesToZoneCommand), typeof (Area),
                                                     I18NStringKey.
                                                         Command_Param_Lineage_Context_Validation_SWLWithDaliEmergencyUnitLoadCannotBeZoned_Error);
            ZoneNumberRangeChecking.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_ZoneUpperOverLimit_Error);
            MaxNumOfLoadsPerLinkRule.Create(typeof(MoveZonablesToZoneCommand), typeof (Area),
                                            I18NStringKey.
                                                Validation_Limit_Max_Number_Of_Loads_Assigned_On_Link_Switch_Leg_Group_Error);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof (Area), typeof (MoveZonablesToZoneCommand),
                                                       I18NStringKey.
                                                           Assign_IncompatibleZones_In_SwitchLeg_To_Incompatible_Devices_Error);
            ZoneHasSameLumarisLoadType.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                              I18NStringKey.Command_Param_Lineage_Context_Validation_ZoneHasSameLumarisLoadType_Error);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                                               I18NStringKey.MultiSWL_Zones_cant_be_assigned_remote_devices_Info_Message);
            MaxNumberOfSwitchLegOnZone.Create(typeof(MoveZonablesToZoneCommand), typeof (Area),
                                              I18NStringKey.Max_Number_Switch_Legs_Zone_Error);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveZonablesToZoneCommand), typeof (Area),
                                                  I18NStringKey.
                                                      Error_Add_New_Processors_To_Parent_Single_Room_Link_Switch_Restriction);
            CannotZoneNonPFCLoadsAndPFCLoads.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                                    I18NStringKey.Command_Param_Lineage_Context_Validation__Error);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                                           I18NStringKey.OutputsAndInputsForFC_ValidationError_Title);
            OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                                          I18NStringKey.Command_Connect_Save_To_RadioRa2Programming_OnlySameZoneLoadsCanBeAssignedOnDevice);
            MaxZonesPerLoopRule.Create(typeof(MoveZonablesToZoneCommand), typeof (Area),
                                       I18NStringKey.Command_Infrastructure_Validation_MaxZonesPerLoop);
            // Zone limit for zonable moves. The next two lines bind the same limit and message to
            // smart lamp and linear smart lamp moves, placed between the zonable-move rules.
            MaxNumberOfZonesPerArea.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof (Area), typeof(MoveSmartLampsCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(MoveLinearSmartLampsCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);
            CanConnectMultiControlledZoneRemotely.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                                         I18NStringKey.GrafikT_Timeclock_cannot_be_assigned_multicontrol_loads_Message);
            CanRemoteAssignZoneOnQSG.Create(typeof (Area), typeof(MoveZonablesToZoneCommand),
                                                     I18NStringKey.Command_AreaMoveZonablesCommand_Not_RemoteLocal_Processor_Validation_Error);

            // These calls guard MoveSwitchlegGroupCommand. They repeat several zonable-move checks
            // with the same keys: zone range, single-room link, same-area outputs and inputs,
            // same-zone loads and per-area zone count. They add output number uniqueness and the
            // QSG zone-area check.
            ZoneNumberRangeChecking.Create(typeof(Area), typeof(MoveSwitchlegGroupCommand), I18NStringKey.Commands_Add_New_Area_Child_ZoneUpperOverLimit_Error);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveSwitchlegGroupCommand), typeof(Area), I18NStringKey.Error_Add_New_Processors_To_Parent_Single_Room_Link_Switch_Restriction);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(Area), typeof(MoveSwitchlegGroupCommand), I18NStringKey.OutputsAndInputsForFC_ValidationError_Title);
            OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(Area), typeof(MoveSwitchlegGroupCommand), I18NStringKey.Command_Connect_Save_To_RadioRa2Programming_OnlySameZoneLoadsCanBeAssignedOnDevice);
            //Validation to ensure SwitchLegControllableOutputNumber must be unique at same level
            SwitchLegControllableOutputNumberUniqueAtSameLevel.Create(typeof(Area), typeof(MoveSwitchlegGroupCommand), I18NStringKey.Command_Add_New_SwitchLeg_SwitchLegControllableOutputNumberUniqueAtSameLevel_Error);
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(MoveSwitchlegGroupCommand), typeof(Area), I18NStringKey.CannotAssignZonesOfDifferentAreaOnQSG_Title);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(MoveSwitchlegGroupCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);

            //Validation to ensure Area daylighting type not set as FC in case of PCE or Server Area
            AreaDaylightingTypeValidation.Create(typeof(Area), typeof(AssignDaylightRowCommand), I18NStringKey.AreaDaylightingType_ValidationError_Title);
            // Assigning a daylight row runs the daylighting type, single-room link, design type
            // and row connection checks here, plus the template-instance check below.
            SingleRoomLinkRestrictionsRule.Create(typeof (AssignDaylightRowCommand), typeof (Area),
                                                  I18NStringKey.
                                                      Error_Add_New_Processors_To_Parent_Single_Room_Link_Switch_Restriction);
            ValidateDaylightingDesignType.Create(typeof (AssignDaylightRowCommand), typeof (Area),
                                                 I18NStringKey.DaylightingDesignType_ValidationError_Title);
            CanConnectDaylightingRowToSensor.Create(
               typeof(AssignDaylightRowCommand), typeof(Area), I18NStringKey.ErrorAudit_DaylightRow_Cannot_Connect_FadeToBlack);

            // Tree, shade and graphical moves share this message key with the zonable and
            // switch-leg group moves above.
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Error_Add_New_Processors_To_Parent_Single_Room_Link_Switch_Restriction);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveShadeCommand), typeof(Area), I18NStringKey.Error_Add_New_Processors_To_Parent_Single_Room_Link_Switch_Restriction);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Error_Add_New_Processors_To_Parent_Single_Room_Link_Switch_Restriction);
            SingleRoomLinkRestrictionsRule.Create(typeof(AddNewAreaChildCommand), typeof(Area), I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_One_Server_And_Connect_Bridge);
            // Occupancy sensor assignment is checked for seven commands. They cover both add
            // paths, the sensor add, paste, assign and all three move paths.
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(PasteCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(AssignItemCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(AddNewAreaChildSensorCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);
            ValidateOccSensorsAssignmentOnMyRoomRule.Create(typeof(AddNewAreaChildCommand), typeof(Area), I18NStringKey.OccupancySensor_AssignmentValidationError_Title);

            //Validation to verify if area is an instance of template
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewChildCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            // CannotModifyTemplateInstanceRule is bound to most editing commands in this
            // constructor, including delete, move-before-or-after and emitter add further down,
            // always with the same message. An editing command needs its own line to be covered by
            // this rule.
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewAreaChildCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(MoveGraphicalShapeCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(PasteCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(MoveChildCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(MoveShadeCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AssignItemCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);

            CannotModifyTemplateInstanceRule.Create(typeof(AssignItemCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);

            CannotModifyTemplateInstanceRule.Create(typeof(AddNewProcessorSystemCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewAreaChildSensorCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewShadeCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewShadeGroupToAreaCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewShadeSwitchLegToAreaCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewShapeContainerCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(AssignDaylightRowCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            // Auto-generating a template through AddNewAreaTemplateAndAutoGenerateCommand is bound
            // to the same template-instance rule.
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewAreaTemplateAndAutoGenerateCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);

            // AssignAreaToTemplateCommand is checked by three rules: this one, the non-leaf
            // template rule below and the device association rule further down.
            CanAssignTemplateToArea.Create(typeof(AssignAreaToTemplateCommand), typeof(Area), I18NStringKey.TEMP_CannotChangeAssignmentOfTemplate_error);
            // Delete and move-before-or-after are bound to the template-instance rule outside the
            // block above, with the same message.
            CannotModifyTemplateInstanceRule.Create(typeof(DeleteCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            CannotModifyTemplateInstanceRule.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
             CanAssignNonLeafTemplateToArea.Create(typeof(AssignAreaToTemplateCommand), typeof(Area), I18NStringKey.TEMP_NotAllowedToAssignNonLeafTemplatetoArea_error);
           
            // The same-area outputs-and-inputs check and the same-zone loads check are bound here
            // to tree and graphical moves, and the zones-per-loop limit to graphical move only.
            // All three were bound earlier for zonable moves.
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.OutputsAndInputsForFC_ValidationError_Title);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.OutputsAndInputsForFC_ValidationError_Title);
            
            OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Command_Connect_Save_To_RadioRa2Programming_OnlySameZoneLoadsCanBeAssignedOnDevice);
            OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(Area), typeof(MoveGraphicalShapeCommand), I18NStringKey.Command_Connect_Save_To_RadioRa2Programming_OnlySameZoneLoadsCanBeAssignedOnDevice);

            MaxZonesPerLoopRule.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Command_Infrastructure_Validation_MaxZonesPerLoop);
            
            //Validation for Total wattage of Switchleg cannot exceed BMJXPJ Rating on deleting zone
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Area), typeof(DeleteCommand), I18NStringKey.Command_ZonableParent_Lineage_Context_Validation_TotalSwitchLegWattageMustBeLessThanBMJXPJRating_Error);
            // Power and voltage compatibility is bound to delete alongside the wattage rule above,
            // with the same message key.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Area), typeof(DeleteCommand), I18NStringKey.Command_ZonableParent_Lineage_Context_Validation_TotalSwitchLegWattageMustBeLessThanBMJXPJRating_Error);

            // Validation for Ballast count and fixture count should be within range if zone's loads is a PFC or mix of PFC & no PFC loads on deleting zone
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Area), typeof(DeleteCommand), I18NStringKey.PCELTElutronApp_BallastAndFixtureCountWithinRangeForPFCLoads);

            //Shared scene validation - assignment is allowed only for fixtures residing in the same area
            VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.SharedScene_SceneAssignment_AreaValidationError_Title);
            // The shared-scene fixture area check covers graphical and tree moves only.
            VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.SharedScene_SceneAssignment_AreaValidationError_Title);

            // The QSG zone-area check is bound here to paste, graphical move, tree move and split
            // switch-leg group, and above to switch-leg group move, all with the same message.
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(PasteCommand), typeof(Area), I18NStringKey.CannotAssignZonesOfDifferentAreaOnQSG_Title);
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.CannotAssignZonesOfDifferentAreaOnQSG_Title);
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.CannotAssignZonesOfDifferentAreaOnQSG_Title);
            CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof(SplitSwitchLegGroupCommand), typeof(Area), I18NStringKey.CannotAssignZonesOfDifferentAreaOnQSG_Title);

            // The property trigger comes from ObjectActivationStatePropertyName rather than a
            // string literal like the other property triggers.
            ValidateObjectActivationState.Create(typeof(Area), ObjectActivationStatePropertyName, I18NStringKey.Invalid_Activation_State);

            // Audit registration with the flag set to true, separate from the command-bound
            // MaxNumberOfZonesPerArea registrations.
            Max100ZonesPerArea.Create(typeof (Area), true, I18NStringKey.Max_100_Zones_Per_Area);

            // Splitting a switch-leg group is checked for switch-leg count per zone, wattage, and
            // power and voltage. The same three rules are bound to
            // UpdateMultiZoneFixtureAssignmentCommand below.
            MaxNumberOfSwitchLegOnZone.Create(typeof(SplitSwitchLegGroupCommand), typeof(Area), I18NStringKey.Max_Number_Switch_Legs_Zone_Error);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Area), typeof(SplitSwitchLegGroupCommand), I18NStringKey.Command_ZonableParent_Lineage_Context_Validation_TotalSwitchLegWattageMustBeLessThanBMJXPJRating_Error);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Area), typeof(SplitSwitchLegGroupCommand), I18NStringKey.Command_ZonableParent_Lineage_Context_Validation_TotalSwitchLegWattageMustBeLessThanBMJXPJRating_Error);

            // Starts the largest group: from here to the fixture length check, about thirty rules
            // guard UpdateMultiZoneFixtureAssignmentCommand. They cover load type, partial
            // selection, zone numbers and counts, link and controller compatibility, emergency
            // status, DMX channels, wattage and enclosure power.
            LoadTypeCompatibleWithLoad.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.
                                                        Command_AreaUpdateMultiZoneFixtureAssignmentCommand_Load_Type_Compatible_With_Zone_Validation_Error);


            // Two partial-replacement checks bound only to the multi-zone fixture update. Their
            // message keys separate a partly selected switch-leg group from a partly assigned
            // zone.
            CannotReplaceParitallySelectedSwitchLegGroups.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area),
                                        I18NStringKey.Command_UpdateMultiZoneFixtureAssignmentCommand_CannotReplaceFixtureAssignment_Partial_Selection_Error);

            CannotReplaceFixtureForAssignedZonePartially.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area),
                                        I18NStringKey.Command_UpdateMultiZoneFixtureAssignmentCommand_CannotReplaceFixtureAssignment_Partial_Zone_Assignment_Error);

            ZoneNumberRangeChecking.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                           I18NStringKey.Commands_Add_New_Area_Child_ZoneUpperOverLimit_Error);

            MaxNumberOfSwitchLegOnZone.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area),
                                              I18NStringKey.Max_Number_Switch_Legs_Zone_Error);

            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                   I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);

            LoadAssignedToCompatibleLinkRule.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area), I18NStringKey.Assign_IncompatibleLoad_To_Incompatible_Devices_Error);

            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), I18NStringKey.Assign_IncompatibleLoad_To_Incompatible_Devices_Error);

            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.TypeIsCompatibleWithEmergencyAndNightLightMode_ValidationError_Title);

            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area),
                                                     I18NStringKey.Command_UpdateMultiZoneFixtureAssignmentCommand_SWLWithDaliEmergencyUnitLoadCannotBeZoned_Error);

            MaxNumOfLoadsPerLinkRule.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area),
                                            I18NStringKey.Validation_Limit_Max_Number_Of_Loads_Assigned_On_Link_Error);

            OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                          I18NStringKey.Command_Connect_Save_To_RadioRa2Programming_OnlySameZoneLoadsCanBeAssignedOnDevice);

            MaxZonesPerLoopRule.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area),
                                       I18NStringKey.Command_Infrastructure_Validation_MaxZonesPerLoop);

            // Zone count on a link uses the switch-leg-group message key here and for
            // AddNewSwitchLegAndAssignToZoneCommand. The area-child add and paste bindings near
            // the end use ZonesCountOnAssignedLinkValidationError_Title.
            MaxAssignedZoneCountOnLink.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                              I18NStringKey.ZonesCountOnAssignedSwitchLegGroupValidationError_Title);

            IsSensorCompatibleToNonEcoDevice.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.SensorCompatibleToNonEcoDevice_ValidationError_Title);

            LUTELICompatibleDeviceRule.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.LutelEliCompatibleDevice_ValidationError_Title);

            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.LoadsHasSameEmergencyStatus_ValidationError_Title);

            MaxChannelCountOnDMX.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.MaxChannelCountOnDMX_ValidationError_Title);

            // The only call in this constructor that passes no message key. The other bindings of
            // this rule, for delete and split, pass one explicitly.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand));

            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                                    I18NStringKey.Command_UpdateMultiZoneFixtureAssignmentCommand_Power_And_Voltage_Compatible_With_SwitchLedController_ValidationError_Title);

            // The enclosure power limit is bound to the multi-zone fixture update only.
            MaximumPowerLimitForEnclosure.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), I18NStringKey.Command_UpdateMultiZoneFixtureAssignmentCommand_totalSwitchLegWattageMustBeLessThanEnclosureLimit_Error);
            //Validation for Remote Maestro Zone Controlling
            ZoneCompatibleToRemoteMaestro.Create(typeof(UpdateMultiZoneFixtureAssignmentCommand), typeof(Area), I18NStringKey.Command_Param_Lineage_Context_Validation_TheDimmingScenesAreAssignedToMaestroError);
            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), I18NStringKey.Assign_IncompatibleLoad_To_Incompatible_Devices_Error);

            // The fixture update, split and switch-leg-and-zone add share
            // Load_cant_be_assigned_remote_devices_Info_Message for the remote-device switch-leg
            // checks. Zonable moves use the MultiSWL_Zones message instead.
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), I18NStringKey.Load_cant_be_assigned_remote_devices_Info_Message);
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(Area), typeof(SplitSwitchLegGroupCommand), I18NStringKey.Load_cant_be_assigned_remote_devices_Info_Message);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(Area), typeof(SplitSwitchLegGroupCommand), I18NStringKey.Load_cant_be_assigned_remote_devices_Info_Message);

            // The ballast and fixture count rule reports a different message here than on delete
            // above, so the text differs between the two actions.
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), I18NStringKey.PCELTElutronApp_CheckBallastAndFixtureCountWithinRangeOnAssignZoneToPFCDevice);

            //Validation to ensure if zone of currently under configuration has compatible switch legs assigned to it
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), 
                                                        I18NStringKey.Switch_Legs_Assignments_In_ZoneHas_Incompatible_Switch_Legs_Error_Title);

            //Validation to ensure max number of fixtures connected per eco loop is within range
            MaxNumFixturesPerLoad.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), 
                                           I18NStringKey.MaxNumFixturesPerLoad_ValidationError_Title);

            ValidateFixtureLengthInCircuit.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand),
                                                    I18NStringKey.Invalid_FixtureLength_In_Circuit);

            // A change to MultiplierCount runs two property rules: one about the count of assigned
            // templates, and one about device association. Each has its own message.
            MultiplierCountNotLessThanNumberOfAssignedTemplates.Create(typeof(Area), "MultiplierCount", I18NStringKey.AreaTemplate_Validation_CannotChangeMultCountLessThanAssignedTemplateCount);
            CanAssociateDeviceToArea.Create(typeof(Area), "MultiplierCount", I18NStringKey.Assign_Controller_To_Area_MultiplierCount_Validation_Error);

            // Device association is also checked on tree and graphical moves and on template
            // assignment, with a message that differs from the MultiplierCount one.
            CanAssociateDeviceToArea.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Assign_Controller_To_Area_Validation_Error);
            CanAssociateDeviceToArea.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.Assign_Controller_To_Area_Validation_Error);
            CanAssociateDeviceToArea.Create(typeof(AssignAreaToTemplateCommand), typeof(Area), I18NStringKey.Assign_Controller_To_Area_Validation_Error);

            //Validation to ensures maximum number of shared scenes are not exceeded in an area
            MaxSharedScenesPerArea.Create(typeof(AddNewPresetCommand), typeof(Area), I18NStringKey.Cannot_Add_More_Shared_Scenes_Error);

            // Bound to add, delete and both tree moves with the same message; graphical move is
            // not bound.
            CanAddChildAreaToNonLeafTemplate.Create(typeof(AddNewChildCommand), typeof(Area), I18NStringKey.Cannot_Add_Child_Area_On_NonLeaf_Template_Error);
            CanAddChildAreaToNonLeafTemplate.Create(typeof(DeleteCommand), typeof(Area), I18NStringKey.Cannot_Add_Child_Area_On_NonLeaf_Template_Error);
            CanAddChildAreaToNonLeafTemplate.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.Cannot_Add_Child_Area_On_NonLeaf_Template_Error);
            CanAddChildAreaToNonLeafTemplate.Create(typeof(MoveBeforeOrAfterChildCommand), typeof(Area), I18NStringKey.Cannot_Add_Child_Area_On_NonLeaf_Template_Error);

            // AddNewSwitchLegWithLoadTypeCommand is checked for load type, adding a load to a
            // zone, preset assignment and per-area zone count, across this and the next few
            // groups.
            LoadTypeCompatibleWithLoad.Create(typeof (Area), typeof(AddNewSwitchLegWithLoadTypeCommand),
                                              I18NStringKey.
                                                  Command_AreaAddNewChildCommand_Load_Type_Compatible_With_Zone_Validation_Error);

            CanAddLoadToZoneRule.Create(typeof(AddNewSwitchLegWithLoadTypeCommand), typeof (Area),
                                        I18NStringKey.Error_Add_New_On_Invalid_Child_Type);

            //Validation for an eco device connected loop cannot have 2 phases at a time.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof (Area), typeof (UpdateMultiZoneFixtureAssignmentCommand),
                                                                        I18NStringKey.Command_AreaUpdateMultiZoneFixtureAssignmentCommand_LoadAlreadyConnectedToDifferentController);
            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof (UpdateMultiZoneFixtureAssignmentCommand), typeof (Area),
                                                                I18NStringKey.Command_AreaUpdateMultiZoneFixtureAssignmentCommand_LoadAlreadyConnectedToDifferentController);

            //limiting shade type for projects on upgrade.
            CanChangeShadeTypeForShadeInProject.Create(typeof(AddNewShadeCommand), typeof(Area), I18NStringKey.ShadeNotSupportedOnAdvanceVersion);
            // The shade type check is bound to both shade add commands: the plain shade and the
            // shade switch leg.
            CanChangeShadeTypeForShadeInProject.Create(typeof(AddNewShadeSwitchLegToAreaCommand), typeof(Area), I18NStringKey.ShadeNotSupportedOnAdvanceVersion);

            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(AddNewSwitchLegWithLoadTypeCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(MoveSwitchlegGroupCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(UpdateMultiZoneFixtureAssignmentCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);

            //AddNewSwitchlegCommand
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(AddNewSwitchLegWithLoadTypeCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);

            // Control station names are checked on add and move-before-or-after, but not on tree
            // or graphical moves.
            ControlStationNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewChildCommand), I18NStringKey.Command_Sets_Name_ControlStation_UniqueAtSameArea_Error);
            ControlStationNameUniqueAtSameLevel.Create(typeof(Area), typeof(MoveBeforeOrAfterChildCommand), I18NStringKey.Command_Sets_Name_ControlStation_UniqueAtSameArea_Error);

            // Enclosure names are checked only on area-child add, and sensor names further down
            // only on sensor add.
            EnclosureNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewAreaChildCommand), I18NStringKey.Command_Sets_Name_Enclosure_UniqueAtSameArea_Error);

            MaxOneServerAndOneConnectBridgePerProject.Create(typeof(PasteCommand),
                                                                typeof(Area),
                                                                I18NStringKey.Belridor_Radio_Processor_Systems_Left_panel_Validation_Max_One_Server_And_Connect_Bridge);

            SensorNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewAreaChildSensorCommand), I18NStringKey.Command_Sets_Name_Sensor_UniqueAtSameArea_Error);

            // The shade add reports Error_Audit_Same_Zone_Number for zone name uniqueness. The
            // generic add and the spectrum-zone command report
            // Command_Sets_Name_Zone_UniqueAtSameArea_Error. The switch-leg output number line
            // between them binds tree moves, adding to the switch-leg group binding above.
            ZoneNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewShadeCommand), I18NStringKey.Error_Audit_Same_Zone_Number);
            SwitchLegControllableOutputNumberUniqueAtSameLevel.Create(typeof(Area), typeof(MoveChildCommand), I18NStringKey.Command_Add_New_SwitchLeg_SwitchLegControllableOutputNumberUniqueAtSameLevel_Error);
            ZoneNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddNewChildCommand), I18NStringKey.Command_Sets_Name_Zone_UniqueAtSameArea_Error);
            ZoneNameUniqueAtSameLevel.Create(typeof(Area), typeof(AddSpectrumZoneAndAssignSwitchlegCommand), I18NStringKey.Command_Sets_Name_Zone_UniqueAtSameArea_Error);

            // Paste is checked for adding loads to a zone with the same rule and message as the
            // switch-leg adds.
            CanAddLoadToZoneRule.Create(typeof(PasteCommand), typeof(Area), I18NStringKey.Error_Add_New_On_Invalid_Child_Type);

            // These lines guard AddNewSwitchLegAndAssignToZoneCommand. Most of them reuse
            // switch-leg checks from zonable moves and fixture updates with the same keys. This
            // first rule is bound only here.
            MultipleSwitchlegCannotBeAssignedToZone.Create(typeof(Area), typeof(AddNewSwitchLegAndAssignToZoneCommand), I18NStringKey.Multiple_Switchleg_cant_be_assigned_to_zones_Info_Message);
            MaxNumOfLoadsPerLinkRule.Create(typeof(AddNewSwitchLegAndAssignToZoneCommand), typeof(Area), I18NStringKey.Validation_Limit_Max_Number_Of_Loads_Assigned_On_Link_Switch_Leg_Group_Error);
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(Area), typeof(AddNewSwitchLegAndAssignToZoneCommand), I18NStringKey.Load_cant_be_assigned_remote_devices_Info_Message);
            ZoneHasCompatibleSwitchLegsAssigned.Create(typeof(Area), typeof(AddNewSwitchLegAndAssignToZoneCommand), I18NStringKey.Assign_IncompatibleZones_In_SwitchLeg_To_Incompatible_Devices_Error);
            MultiSWLZonesCannotBeAssignedtoZCUIWithSWLC.Create(typeof(Area), typeof(AddNewSwitchLegAndAssignToZoneCommand), I18NStringKey.MultiSWL_Zones_cant_be_assigned_remote_devices_Info_Message);
            MaxAssignedZoneCountOnLink.Create(typeof(Area), typeof(AddNewSwitchLegAndAssignToZoneCommand), I18NStringKey.ZonesCountOnAssignedSwitchLegGroupValidationError_Title);
            MaxNumberOfSwitchLegOnZone.Create(typeof(AddNewSwitchLegAndAssignToZoneCommand), typeof(Area), I18NStringKey.Max_Number_Switch_Legs_Zone_Error);

            CanAddLoadToZoneRule.Create(typeof(AddNewSwitchLegAndAssignToZoneCommand), typeof(Area), I18NStringKey.Error_Add_New_On_Invalid_Child_Type);
            AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof(Area), typeof(AddNewSwitchLegAndAssignToZoneCommand), I18NStringKey.Invalid_Preset_For_SensorTuning);

            //AddSmartlampCommand
            CanAutoAssignDeviceOnLink.Create(typeof(Area), typeof(AddNewSmartLampCommand), I18NStringKey.Unable_To_Assign_Load_Info_Message_ID);
            // Smart lamp, linear smart lamp and emitter adds share one load-type message with the
            // switch-leg add.
            LoadTypeCompatibleWithLoad.Create(typeof (Area), typeof(AddNewSmartLampCommand),
                                              I18NStringKey.
                                                  Command_AreaAddNewChildCommand_Load_Type_Compatible_With_Zone_Validation_Error);

            //AddLinearSmartlampCommand
            LoadTypeCompatibleWithLoad.Create(typeof(Area), typeof(AddNewLinearSmartLampCommand),
                                              I18NStringKey.
                                                  Command_AreaAddNewChildCommand_Load_Type_Compatible_With_Zone_Validation_Error);

            //AddEmitterCommand
            LoadTypeCompatibleWithLoad.Create(typeof(Area), typeof(AddNewEmitterCommand),
                                              I18NStringKey.
                                                  Command_AreaAddNewChildCommand_Load_Type_Compatible_With_Zone_Validation_Error);
            // Emitter add also gets the template-instance and zone-count checks. The smart lamp
            // adds are bound to neither in this constructor.
            CannotModifyTemplateInstanceRule.Create(typeof(AddNewEmitterCommand), typeof(Area),
                                                    I18NStringKey.
                                                        Cannot_Perform_Action_Area_Is_Template_Instance);
            MaxNumberOfZonesPerArea.Create(typeof(Area), typeof(AddNewEmitterCommand), I18NStringKey.Commands_Add_New_Area_Child_MaximumNumOfZonesPerArea_Error);

            // The last-processor check and the touchscreen limit below are both bound to
            // DeleteCommand only.
            CannotDeleteLastProcessorOrAreaContainingLastProcessorInTheSystem.Create(typeof(DeleteCommand), typeof(Area),
                                                                                     I18NStringKey.
                                                                                         Command_Infrastructure_Validation_Error_OnLast_Processor);

            CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(DeleteCommand), typeof(Area),
                                                                    I18NStringKey.
                                                                        Command_Infrastructure_Validation_Error_TouchscreenLimitReached);

            // Area-child add and paste join the auto-assignment check first bound to the shade and
            // smart lamp adds; paste gets its own message.
            CanAutoAssignDeviceOnLink.Create(typeof(Area), typeof(AddNewAreaChildCommand), I18NStringKey.Unable_To_Assign_Load_Info_Message_ID);
            CanAutoAssignDeviceOnLink.Create(typeof(Area), typeof(PasteCommand), I18NStringKey.Unable_To_Assign_Load_On_Paste_Info_Message_ID);

            // Takes no arguments, like the two daylighting registrations above.
            AllOccVacSensorsInAreaAreDisabled.Create();

            // Binds delete to the dimmer-local-zone check, with its own message key.
            CannotDeleteAreaHavingDimmerLocalZone.Create(typeof(DeleteCommand), typeof(Area),
                                                         I18NStringKey.
                                                             Command_Infrastructure_Validation_CannotDeleteAreaHavingDimmerLocalZone_Error);

            // Another registration without arguments; type, trigger and message are all chosen
            // inside the rule class.
            ValidateAreaDevicesSpanningAcrossMultipleAthenaSystems.Create();

            // Area-child add and paste use the link message key for the assigned-zone count.
            MaxAssignedZoneCountOnLink.Create(typeof (Area), typeof(AddNewAreaChildCommand),
                                              I18NStringKey.ZonesCountOnAssignedLinkValidationError_Title);
            MaxAssignedZoneCountOnLink.Create(typeof (Area), typeof(PasteCommand),
                                              I18NStringKey.ZonesCountOnAssignedLinkValidationError_Title);

            // The GPD check uses separate message keys for delete and tree move; graphical move is
            // not bound.
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof (Area), I18NStringKey.Area_Disable_GPD_Before_Delete_Controller_Validation_Error);
            VerifyActionWillDisableGPD.Create(typeof(MoveChildCommand), typeof (Area), I18NStringKey.Area_Disable_GPD_Before_Move_Controller_Validation_Error);
            // The thermostat power check is bound to tree moves only.
            CanThermostatTakeWholePowerFromPowerSupplyOutput.Create(typeof(MoveChildCommand), typeof (Area),
                                                                    I18NStringKey.Command_Infrastructure_Validation_CanThermostatTakeWholePowerFromPowerSupplyOutput);

            // Sensors assigned to an occupancy transmitter are checked for tree and graphical
            // moves, the same pair of move paths many area checks above are bound to.
            AllSensorsAssignedToOccupancyTransmitterInSameAreaRule.Create(typeof(MoveChildCommand), typeof(Area), I18NStringKey.OccupancyTransmitterCannotBeAssignedBecauseSensorsCannotBeAssignedToDiffAreas);
            AllSensorsAssignedToOccupancyTransmitterInSameAreaRule.Create(typeof(MoveGraphicalShapeCommand), typeof(Area), I18NStringKey.OccupancyTransmitterCannotBeAssignedBecauseSensorsCannotBeAssignedToDiffAreas);
        }

        #endregion


    }
}
