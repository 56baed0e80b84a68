/*
 * Fills the shared default-value table defaultAssignableObjectParameterValues, which is indexed
 * first by control type and then by assignment command type and yields a list of
 * ControlCommandParameterValue entries. Each private setter looks up one command's list, walks it,
 * and writes a caller-supplied value into each entry chosen by its ParameterType. Any type the
 * setter does not expect makes it throw a BelridorException with a command-specific designer error
 * key. The occupancy setters do not touch the lists themselves; they call the after-hours and
 * level setters. A later call for the same control type and command writes into the same entries
 * again.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class DefaultAssignableObjectValues: Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// Writes the delay and the Hyperion state into the SetHyperionState command of the
        /// given control type. The enum is cast to int because every SetParameterValue call in this
        /// class passes an int. The list may hold only Delay and HyperionState
        /// entries. An empty list sets nothing and throws nothing.
        /// </summary>
        private void SetDefaultParameterValuesForHyperionSetHyperionState(ControlType controlType, LevelValuesForHyperionState value, int delay)
        {
            // Both keys must already be present in the table before this runs; no entry is created
            // here.
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.SetHyperionState])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delay);
                        break;
                    case AssignmentCommandParameterType.HyperionState:
                        param.SetParameterValue((int)value);
                        break;
                    default:
                        // The throw happens inside the loop, so entries visited before the bad one
                        // keep their new values and the list is left partly updated. Every setter
                        // below behaves the same way.
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForHyperionState_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the state setter, but for SetHyperionMode, with
        /// HyperionMode receiving the mode cast to int. It has its own error key, so a
        /// failure names the mode command rather than the state command.
        /// </summary>
        private void SetDefaultParameterValuesForHyperionSetHyperionMode(ControlType controlType, LevelValuesForHyperionMode value, int delay)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.SetHyperionMode])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delay);
                        break;
                    case AssignmentCommandParameterType.HyperionMode:
                        param.SetParameterValue((int)value);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForHyperionMode_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Always reads the GotoScene list under ControlType.AreaState. For example, delayValue
        /// 0 and sceneNumber 3 leave the Delay entry at 0 and the SceneNumber entry at 3,
        /// whatever order the entries have, since each is matched by type. Both arguments are ints,
        /// so swapping them still compiles.
        /// </summary>
        private void SetDefaultParameterValuesForAreaStateGoToScene(int delayValue, int sceneNumber)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.AreaState][AssignmentCommandType.GotoScene])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.SceneNumber:
                        param.SetParameterValue(sceneNumber);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForGoToScene_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Only a delay is accepted for SetDaylightingState, so the list must hold nothing
        /// but Delay entries. Any other entry throws the daylighting-state error.
        /// </summary>
        private void SetDefaultParameterValuesForAreaStateSetDaylightingState(int delayValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.AreaState][AssignmentCommandType.SetDaylightingState])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForDaylightingState_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Reads the GotoScene list, but keyed by the supplied control type instead of the
        /// fixed AreaState key, so the same scene-command layout serves whichever control type the
        /// caller passes. Unlike the area version, the control type is the last argument.
        /// </summary>
        private void SetDefaultParameterValuesForShadeGroupStateGoToScene(int delayValue, int sceneNumber, ControlType controlType)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GotoScene])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.SceneNumber:
                        param.SetParameterValue(sceneNumber);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForGoToScene_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// The command type is an argument here, so one method serves every command whose only
        /// parameter is VenetianBlindAffectedProperties, and the venetian-blind property is written as an int. A
        /// Delay or any other entry in such a list throws the go-to-scene error key that
        /// the scene setters also use.
        /// </summary>
        private void SetDefaultParameterValuesForVenetianShadeGroupStateGoToOpenCloseVenetian(ControlType controlType, VenetianBlindAffectedProperties venetianBlindAffectedProperty, AssignmentCommandType assignmentCommandType)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][assignmentCommandType])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.VenetianBlindAffectedProperties:
                        param.SetParameterValue((int)venetianBlindAffectedProperty);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForGoToScene_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Gives the area's after-hours command and all four occupied/unoccupied level commands one
        /// shared set of level, fade and delay, so all four level commands start out identical.
        /// Each command is addressed directly, so this relies on the area's table holding all five.
        /// The occupancy-group version only visits the commands its table actually contains.
        /// </summary>
        private void SetDefaultParameterValuesForOccupancyForAreaState(AfterHoursStateValue afterStateValue, int level, int fade, int delay)
        {
            // The after-hours command receives only the delay and the state; level and fade are
            // not passed to it.
            this.SetDefaultParameterValuesForSetAfterHoursState(ControlType.AreaState, afterStateValue, delay);
            this.SetDefaultParameterValuesForOccupiedUnOccupiedLevelCommands(ControlType.AreaState, AssignmentCommandType.SetOccupiedLevel, level, fade, delay);
            this.SetDefaultParameterValuesForOccupiedUnOccupiedLevelCommands(ControlType.AreaState, AssignmentCommandType.SetOccupiedLevelAndEvaluate, level, fade, delay);
            this.SetDefaultParameterValuesForOccupiedUnOccupiedLevelCommands(ControlType.AreaState, AssignmentCommandType.SetUnOccupiedLevel, level, fade, delay);
            this.SetDefaultParameterValuesForOccupiedUnOccupiedLevelCommands(ControlType.AreaState, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate, level, fade, delay);
        }
        /// <summary>
        /// Walks whatever commands the occupancy group's table contains and sends each one to the
        /// matching setter, so a command missing from the table is simply never visited. Unaffected
        /// entries are ignored, and any other command type throws IncorrectAssignableType. A new
        /// command added to the group's defaults therefore needs its own case here.
        /// </summary>
        private void SetDefaultParameterValuesForOccupancyGroup(AfterHoursStateValue afterStateValue, int level, int fade, int delay)
        {

            // The setters called below only index the table and call SetParameterValue on list
            // entries, so the dictionary being enumerated gains or loses no keys during this loop.
            foreach (KeyValuePair<AssignmentCommandType, List<ControlCommandParameterValue>> ass in defaultAssignableObjectParameterValues[ControlType.OccupancyGroup])
            {
                switch (ass.Key)
                {
                    case AssignmentCommandType.SetAfterHoursState:
                        this.SetDefaultParameterValuesForSetAfterHoursState(ControlType.OccupancyGroup, afterStateValue, delay);
                        break;
                    case AssignmentCommandType.SetOccupiedLevel:
                    case AssignmentCommandType.SetOccupiedLevelAndEvaluate:
                    case AssignmentCommandType.SetUnoccupiedLevelAndEvaluate:
                    case AssignmentCommandType.SetUnOccupiedLevel:
                        // All four level commands receive the same level, fade and delay, just as
                        // in the area version.
                        this.SetDefaultParameterValuesForOccupiedUnOccupiedLevelCommands(ControlType.OccupancyGroup, ass.Key, level, fade, delay);
                        break;
                    // Unaffected keys (no parameters) are tolerated and left without any values set.
                    case AssignmentCommandType.Unaffected:
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.IncorrectAssignableType_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Used for both areas and occupancy groups. It writes into SetAfterHoursState for
        /// the given control type. For example, with delay 5, Delay becomes 5 and
        /// AfterHoursState gets afterStateValue cast to int.
        /// </summary>
        private void SetDefaultParameterValuesForSetAfterHoursState(ControlType controlType, AfterHoursStateValue afterStateValue, int delay)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.SetAfterHoursState])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delay);
                        break;
                    case AssignmentCommandParameterType.AfterHoursState:
                        param.SetParameterValue((int)afterStateValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForAfterHoursState_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Applies one level, fade and delay to any of the four occupied/unoccupied level commands,
        /// and each entry must be a delay, fade or level. The list is fetched before the command
        /// type is checked, so a command outside the four still goes through the table lookup
        /// first.
        /// </summary>
        private void SetDefaultParameterValuesForOccupiedUnOccupiedLevelCommands(ControlType controlType, AssignmentCommandType assignmentCommandType, int level, int fade, int delay)
        {
            List<ControlCommandParameterValue> parameterValues = defaultAssignableObjectParameterValues[controlType][assignmentCommandType];
            // Rejects any other command, such as SetAfterHoursState, which has its own
            // setter with a different parameter set.
            if (assignmentCommandType == AssignmentCommandType.SetOccupiedLevel || assignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate
                || assignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel || assignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate)
            {
                foreach (ControlCommandParameterValue param in parameterValues)
                {
                    switch (param.ParameterType)
                    {
                        case AssignmentCommandParameterType.Delay:
                            param.SetParameterValue(delay);
                            break;
                        case AssignmentCommandParameterType.Fade:
                            param.SetParameterValue(fade);
                            break;
                        case AssignmentCommandParameterType.Level:
                            param.SetParameterValue(level);
                            break;
                        default:
                            throw new BelridorException(BelridorExceptionKeyStore.IncorrectAssignableType_e_DesignerError);
                    }
                }
            }
            else
            {
                throw new BelridorException(BelridorExceptionKeyStore.IncorrectAssignableType_e_DesignerError);
            }
        }
        /// <summary>
        /// Sets GotoSwitchedLevel for ControlType.Switched, taking arguments in the order delay,
        /// fade, level. The go-to-level setter takes fade, delay, level instead. All three are
        /// ints, so a call with swapped arguments compiles and stores the values in the wrong
        /// entries.
        /// </summary>
        private void SetDefaultParameterValuesForSwitchedGoToSwitchedLevel(int delayValue, int fadeValue, int switchedLevelValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.Switched][AssignmentCommandType.GotoSwitchedLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.SwitchedLevel:
                        param.SetParameterValue(switchedLevelValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForSwitchedLevel_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Does the same as the switched setter, but under ControlType.ReceptacleSwitch with
        /// the same GotoSwitchedLevel command. Both setters share the switched-level error key, so
        /// the message alone does not say which control type failed.
        /// </summary>
        private void SetDefaultParameterValuesForReceptacleGoToSwitchedLevel(int delayValue, int fadeValue, int switchedLevelValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.ReceptacleSwitch][AssignmentCommandType.GotoSwitchedLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.SwitchedLevel:
                        param.SetParameterValue(switchedLevelValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForSwitchedLevel_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Sets GoToSecuritySwitchedLevel for switched loads. The level goes into SecuritySwitchedLevel.
        /// The three security choices are passed to
        /// AssignmentCommandParameter.CalculateSecurityOptionsValue, and its result, cast to int,
        /// goes into SecurityOptions. Here fade comes before delay, unlike in the
        /// switched-level setter.
        /// </summary>
        private void SetDefaultParameterValuesForSwitchedGoToSecurityLevel(int fadeValue, int delayValue, int switchedLevelValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.Switched][AssignmentCommandType.GoToSecuritySwitchedLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.SecuritySwitchedLevel:
                        param.SetParameterValue(switchedLevelValue);
                        break;
                    case AssignmentCommandParameterType.SecurityOptions:
                        // In this method the three security choices are stored only as this one
                        // combined value. It is recomputed for each SecurityOptions entry
                        // met in the list.
                        param.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForSwitchedSecurityLevel_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Fills SetDaylightingTSP for daylighting groups. Only delay and level are
        /// accepted, so a fade entry in this list would throw.
        /// </summary>
        private void SetDefaultParameterValuesForDaylightingGroupSetDaylightingTSP(int delayValue, int levelValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.DaylightingGroup][AssignmentCommandType.SetDaylightingTSP])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Level:
                        param.SetParameterValue(levelValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForDaylightingTSP_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// A GotoLevel setter for whatever control type is passed last. For example, fade 2, delay
        /// 0 and level 100 leave Fade at 2, Delay at 0 and Level at 100.
        /// </summary>
        private void SetDefaultParameterValuesForGoToLevel(int fadeValue, int delayValue, int levelValue, ControlType controlType)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GotoLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Level:
                        param.SetParameterValue(levelValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForGoToLevel_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Reads the GotoLevelWithOptions list for the given control type. Level and
        /// SwitchedLevel both receive the same levelValue, so one method serves lists
        /// using either kind of level entry. The options value is stored exactly as passed, without
        /// being combined.
        /// </summary>
        private void SetDefaultParameterValuesForGoToLevelWithOptions(ControlType controlType, int fadeValue, int delayValue, int levelValue, int options)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GotoLevelWithOptions])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Level:
                    case AssignmentCommandParameterType.SwitchedLevel:
                        param.SetParameterValue(levelValue);
                        break;
                    case AssignmentCommandParameterType.LevelOptions:
                        param.SetParameterValue(options);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForGoToLevel_e_DesignerError);
                }
            }
        }
        /// <summary>
        /// Sets GoToSecurityLevel under ControlType.Dimmed. The level goes into
        /// SecurityLevel, and the options are combined exactly as in the switched security
        /// setter.
        /// </summary>
        private void SetDefaultParameterValuesForDimmedGoToSecurityLevel(int fadeValue, int delayValue, int levelValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.Dimmed][AssignmentCommandType.GoToSecurityLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.SecurityLevel:
                        param.SetParameterValue(levelValue);
                        break;
                    case AssignmentCommandParameterType.SecurityOptions:
                        param.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForDimmedSecurityLevel_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Uses the WhiteTune control type with the dimmed setter's GoToSecurityLevel command, so
        /// white-tune defaults share the dimmed command's parameter layout and its error key.
        /// </summary>
        private void SetDefaultParameterValuesForWhiteTuneGoToSecurityLevel(int fadeValue, int delayValue, int levelValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.WhiteTune][AssignmentCommandType.GoToSecurityLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.SecurityLevel:
                        param.SetParameterValue(levelValue);
                        break;
                    case AssignmentCommandParameterType.SecurityOptions:
                        param.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForDimmedSecurityLevel_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Sets GoToShadeLevel for a control type chosen by the caller, with the level going
        /// into ShadeLevel. The control type is the first argument here, whereas the GotoLevel setter
        /// takes it last.
        /// </summary>
        private void SetDefaultParameterValuesForNonVenetianShadeGoToLevel(ControlType controlType, int fadeValue, int delayValue, int levelValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GoToShadeLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.ShadeLevel:
                        param.SetParameterValue(levelValue);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForCommand_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Sets GoToSecurityShadeLevel for the given control type. The level goes into
        /// SecurityShadeLevel, and the three security choices are combined through
        /// CalculateSecurityOptionsValue into SecurityOptions.
        /// </summary>
        private void SetDefaultParameterValuesForQSShadeGoToSecurityLevel(ControlType controlType, int fadeValue, int delayValue, int levelValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GoToSecurityShadeLevel])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        param.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.SecurityShadeLevel:
                        param.SetParameterValue(levelValue);
                        break;
                    case AssignmentCommandParameterType.SecurityOptions:
                        param.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForShadeSecurityLevel_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Fills SetTimeClockState for the time clock. It writes the delay and the state
        /// enum, cast to int, into TimeClockState; any other entry throws the generic
        /// unsupported-command error.
        /// </summary>
        private void SetDefaultParameterValuesForTimeClockSetTimeclockState(int delayValue, LevelValuesForTimeClockStateControlType value)
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.TimeClockState][AssignmentCommandType.SetTimeClockState])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        param.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.TimeClockState:
                        param.SetParameterValue((int)value);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForCommand_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Takes no arguments. Every Level entry of TemperatureSensors receives the
        /// fixed value 2, and any other entry type throws. Changing this default means editing the
        /// literal itself.
        /// </summary>
        private void SetDefaultParameterValuesForTemperatureSensors()
        {
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.TemperatureSensors][AssignmentCommandType.TemperatureSensors])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.Level:
                        param.SetParameterValue(2);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForCommand_e_DesignerError);
                }
            }
        }

        /// <summary>
        /// Sets only the mode for SetTimeClockMode. No delay is accepted, so a
        /// Delay entry in this list throws the assignable-object error rather than being
        /// set.
        /// </summary>
        private void SetDefaultParameterValuesForTimeClockSetTimeclockMode(TimeClockModeType value)
        { 
            foreach (ControlCommandParameterValue param in defaultAssignableObjectParameterValues[ControlType.TimeClockState][AssignmentCommandType.SetTimeClockMode])
            {
                switch (param.ParameterType)
                {
                    case AssignmentCommandParameterType.TimeClockMode:
                        param.SetParameterValue((int)value);
                        break;
                    default:
                        throw new BelridorException(BelridorExceptionKeyStore.UnsupportedParameterTypeForAssignableObject_e_DesignerError);
                }
            }
        }
    }
}
