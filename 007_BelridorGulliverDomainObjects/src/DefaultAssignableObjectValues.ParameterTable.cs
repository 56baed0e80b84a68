/*
 * Builds a table of default command parameter values and fills it. For each control type, every
 * assignment command type it accepts maps to a list of parameter value objects.
 * CreateDefaultAssignableObjectParameterValuesDictionary must run first: it builds the shared
 * defaultAssignableObjectParameterValues table from the reference map and starts every parameter
 * at -1, and calling it again replaces the table and drops any defaults already written. Each
 * private SetDefaultParameterValuesFor... method then looks up one control type and one or more
 * command types in that table, walks each parameter list and writes a value chosen by parameter
 * type. Most of these setters throw a BelridorException with a localized key on a parameter type
 * they don't expect, so the reference map and these switches have to stay in step; a few skip
 * unknown types instead. Looking up a control type or command type that the reference map didn't
 * supply throws KeyNotFoundException from the dictionary indexer.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class which contains the assignable object parameter values.
    /// </summary>
    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// Mutator function to set default parameter values for Set Active slider.
        /// </summary>
        /// <param name="controlType">Control type.</param>
        /// <param name="levelValue">Default level value.</param>
        /// <param name="fadeValue">Default fade value.</param>
        /// <param name="delayValue">Default delay value.</param>
        private void SetDefaultParameterValuesForSetActiveSlider(ControlType controlType, int levelValue, int fadeValue, int delayValue)
        {
            // Looks up the Set Active slider parameter list for the given control type. That
            // control type must have this command in the reference map, or the indexer throws
            // before any value is written.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.SetActiveSlider])
            {
                // Each parameter takes the argument that matches its type, so the order of the
                // list doesn't matter. For example, a list holding Fade and then CsdIdForSlider gets
                // fadeValue and then levelValue.
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Fade:
                        // The argument is written unchanged; no range check is made here.
                        controlCommandParameterValue.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.CsdIdForSlider:
                        controlCommandParameterValue.SetParameterValue(levelValue);
                        break;
                    default:
                        // Any other parameter type stops the loop with an exception, but
                        // parameters met earlier in the list keep the values already written to
                        // them.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithSetActiveSliderCommand);
                }
            }
        }
        
        /// <summary>
        /// Mutator function to set default parameter values for Set GoTo lock state.
        /// </summary>
        /// <param name="controlType">Control type.</param>
        /// <param name="lockStateValue">LockState enum value.</param>
        /// <param name="levelValue">Default level value.</param>
        /// <param name="fadeValue">Default fade value.</param>
        /// <param name="delayValue">Default delay value.</param>
        private void SetDefaultParameterValuesForGoToDeviceLockedState(ControlType controlType, LevelValuesForLockState lockStateValue, int levelValue, int fadeValue, int delayValue)
        {
            // Follows the slider pattern for the device locked-state command. The lock state enum
            // is stored as its integer value, and the level goes into LockedLevel rather than
            // CsdIdForSlider.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GoToDeviceLockState])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    // The same LockState parameter that SetDefaultParameterValuesForGoToLockedState
                    // writes.
                    case AssignmentCommandParameterType.LockState:
                        controlCommandParameterValue.SetParameterValue((int)lockStateValue);
                        break;
                    case AssignmentCommandParameterType.LockedLevel:
                        controlCommandParameterValue.SetParameterValue(levelValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        controlCommandParameterValue.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    default:
                        // Throws for any parameter type outside these four.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithGoToDeviceLockedStateCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set default parameter values for Door.
        /// </summary>
        private void SetDefaultParameterValuesForDoor()
        {
            // Door defaults cover only the delay. On both the close and open commands every
            // Delay parameter is set to 0, and any other parameter keeps the -1 it was
            // created with.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[ControlType.Door][AssignmentCommandType.Close])
            {
                // Unlike the switch-based setters, this one skips unknown parameter types instead
                // of rejecting them.
                if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                {
                    controlCommandParameterValue.SetParameterValue(0);
                }
            }

            // The open command is handled the same way. Both command types must exist for Door or
            // the indexer throws, and if the close lookup throws, the open command is never
            // reached.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[ControlType.Door][AssignmentCommandType.Open])
            {
                if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                {
                    controlCommandParameterValue.SetParameterValue(0);
                }
            }
        }

        /// <summary>
        /// Mutator function to set default parameter values for raise/lower commands.
        /// </summary>
        /// <param name="controlType">Control type.</param>
        private void SetDefaultParameterValuesForIntensity(ControlType controlType)
        {
            // Raise and lower each get a fixed ramp rate and a level. The control type must have
            // both intensity commands in the reference map.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.SetBacklightIntensity])
            {
                // This switch has no default branch, so parameter types other than IntensityType and
                // IntensityValue stay at -1 instead of raising an exception.
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.IntensityType:
                        // The raise ramp rate is the literal 46 for every control type.
                        controlCommandParameterValue.SetParameterValue(46);
                        break;
                    case AssignmentCommandParameterType.IntensityValue:
                        // Only the raise level depends on the control type: an AlisseKeypad gets 48 and
                        // any other type gets DefaultLevelParameterValue.
                        if (controlType == ControlType.AlisseKeypad)
                        {
                            controlCommandParameterValue.SetParameterValue(48);
                        }
                        else
                        {
                            controlCommandParameterValue.SetParameterValue(DefaultLevelParameterValue);
                        }
                        break;
                }
            }

            // The lower command is filled after raise, with its own ramp rate and with unknown
            // parameter types again left untouched.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.SetStatusIntensity])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.IntensityType:
                        // The lower ramp rate is the literal 110 for every control type.
                        controlCommandParameterValue.SetParameterValue(110);
                        break;
                    case AssignmentCommandParameterType.IntensityValue:
                        // Both branches write DefaultLevelParameterValue, so the lower level is
                        // the same for shades and for every other type.
                        if (controlType == ControlType.AlisseKeypad)
                        {
                            controlCommandParameterValue.SetParameterValue(DefaultLevelParameterValue);
                        }
                        else
                        {
                            controlCommandParameterValue.SetParameterValue(DefaultLevelParameterValue);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Create the Dictionary of ControlType vs Dictionary[AssignmentCommandType, ControlCommandParameterValue].
        /// </summary>
        private void CreateDefaultAssignableObjectParameterValuesDictionary()
        {
            // Get the mapping of <see cref="ControlType"/> and all valid command types along with all the valid input command parameters associated for those command types.
            ControlTypeCommandTypeParameterTypeReference controlTypeCommandTypeRefMap =
                ControlTypeCommandTypeParameterTypeReference.Instance;

            // For each ControlType
            //    Create the Dictionary of AssignmentCommandType vs List<ControlCommandParameterValue>
            defaultAssignableObjectParameterValues =
                new Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>();

            // Walks the reference map one control type at a time. Each entry's value maps command
            // types to the parameter types that command accepts, and the nested dictionary built
            // here has exactly that shape.
            foreach (var ctCpRefMapControlTypeEntry in controlTypeCommandTypeRefMap.ControlCommandParameterReferenceMap)
            {
                // A new inner dictionary is made for each control type, so no command list is
                // shared between control types even when the command type is the same.
                var assignmentCommandTypeToCommandParameterMap = new Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>();

                // For each AssignmentCommandType
                //      Create a List<ControlCommandParameterValue> with default values
                foreach (var ctCpRefMapCommandTypeEntry in ctCpRefMapControlTypeEntry.Value)
                {
                    // A new list is made for each command type. A command with no parameter types
                    // in the map gets an empty list, and every setter's loop then does nothing for
                    // it.
                    List<ControlCommandParameterValue> parameters = new List<ControlCommandParameterValue>();
                    foreach (var acpType in ctCpRefMapCommandTypeEntry.Value)
                    {
                        // Each value object records its control type, command type and parameter
                        // type, and starts at -1 until a setter writes it.
                        var ccpValue = new ControlCommandParameterValue(
                            ctCpRefMapControlTypeEntry.Key,
                            ctCpRefMapCommandTypeEntry.Key,
                            acpType,
                            -1);

                        // The list keeps the order in which the reference map yields the parameter
                        // types; the setters don't depend on that order.
                        parameters.Add(ccpValue);
                    }

                    // Dictionary.Add throws ArgumentException on a repeated key, so each command
                    // type may appear only once under a control type in the reference map.
                    assignmentCommandTypeToCommandParameterMap.Add(ctCpRefMapCommandTypeEntry.Key, parameters);
                }

                // Each control type may likewise appear only once. The field is assigned before
                // this loop, so a duplicate stops the build part-way and leaves the field holding
                // the partial table.
                defaultAssignableObjectParameterValues.Add(ctCpRefMapControlTypeEntry.Key, assignmentCommandTypeToCommandParameterMap);
            }
        }

        /// <summary>
        /// Mutator function to set partition wall default parameter values for GoTo states.
        /// </summary>
        /// <param name="delayValue">The Delay.</param>
        /// <param name="wallState">The wall state.</param>
        private void SetDefaultParameterValuesForPartitionWallGoToWallState(int delayValue, LevelValuesForPartitionWallControlType wallState)
        {
            // Fills the go-to-wall-state command of PartitionWall with a delay and the integer
            // value of the wall state.
            foreach (ControlCommandParameterValue controlCommandParameterValue in 
                defaultAssignableObjectParameterValues[ControlType.PartitionWall][AssignmentCommandType.GoToWallState])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.WallState:
                        // The enum is stored as its underlying integer, so renumbering that enum
                        // changes the stored default.
                        controlCommandParameterValue.SetParameterValue((int)wallState);
                        break;
                    default:
                        // Only Delay and WallState are accepted; any other parameter type
                        // throws.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithPartitionWallCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set ContactClosureMaintained Assignable Object default parameter values for GoTo state.
        /// </summary>
        /// <param name="delayValue">The Delay.</param>
        /// <param name="fadeValue">The fade time.</param>
        /// <param name="levelValue">The level value.</param>
        private void SetDefaultParameterValuesForContactClosureMaintainedGoToMaintainedClosureLevel(int delayValue, int fadeValue, LevelValuesForContactClosureMaintainedControlType levelValue)
        {
            // Writes delay, fade and the maintained closure level to the go-to-level command of
            // ContactClosureMaintained.
            foreach (ControlCommandParameterValue controlCommandParameterValue in
                defaultAssignableObjectParameterValues[ControlType.ContactClosureMaintained][AssignmentCommandType.GoToMaintainedClosureLevel])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        controlCommandParameterValue.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.MaintainedClosureLevel:
                        // The level argument is an enum and is stored as its integer value.
                        controlCommandParameterValue.SetParameterValue((int)levelValue);
                        break;
                    default:
                        // Any parameter type on this command other than the three above makes the
                        // setter throw.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithContactClosureMaintainedCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set ContactClosurePulsed Assignable Object default parameter values for GoTo state.
        /// </summary>
        /// <param name="delayValue">The Delay.</param>
        /// <param name="pulseTime">The Pulse Time.</param>
        private void SetDefaultParameterValuesForContactClosurePulsedPulse(int delayValue, int pulseTime)
        {
            // The pulse command of the pulsed contact closure takes only a delay and a pulse time,
            // and both are copied straight from the arguments.
            foreach (ControlCommandParameterValue controlCommandParameterValue in
                defaultAssignableObjectParameterValues[ControlType.ContactClosurePulsed][AssignmentCommandType.Pulse])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.PulseTime:
                        controlCommandParameterValue.SetParameterValue(pulseTime);
                        break;
                    default:
                        // A third parameter type on the pulse command throws, after any earlier
                        // parameters have already been set.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithContactClosurePulsedCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set Fan Assignable Object default parameter values for GoTo Speed.
        /// </summary>
        /// <param name="delayValue">The Delay.</param>
        /// <param name="fadeValue">The fade time.</param>
        /// <param name="levelValue">The level value.</param>
        private void SetDefaultParameterValuesForFanGoToSpeed(int delayValue, int fadeValue, LevelValuesForFanSpeedControlType levelValue)
        {
            // For FanSpeed, the level of the set-speed command goes into the FanSpeed parameter, and delay
            // and fade are written as given.
            foreach (ControlCommandParameterValue controlCommandParameterValue in
                defaultAssignableObjectParameterValues[ControlType.FanSpeed][AssignmentCommandType.GotoSpeed])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        controlCommandParameterValue.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.FanSpeed:
                        // The speed enum is cast to int. Only FanSpeed receives it, so a
                        // set-speed command that lists another speed parameter type throws below.
                        controlCommandParameterValue.SetParameterValue((int)levelValue);
                        break;
                    default:
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithFanCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set Fan Assignable Object default parameter values for GoTo Exhaust Level.
        /// </summary>
        /// <param name="delayValue">The Delay.</param>
        /// <param name="fadeValue">The fade time.</param>
        /// <param name="levelValue">The level value.</param>
        private void SetDefaultParameterValuesForFanGotoExhaust(int delayValue, int fadeValue, LevelValuesForFanExhaustControlType levelValue)
        {
            // Fan-and-exhaust is a separate key, FanExhaust, with its own go-to-exhaust-level
            // command. It shares the fan exception key with the set-speed setter.
            foreach (ControlCommandParameterValue controlCommandParameterValue in
                defaultAssignableObjectParameterValues[ControlType.FanExhaust][AssignmentCommandType.GotoExhaust])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        controlCommandParameterValue.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.FanExhaust:
                        // The exhaust level enum is stored in FanExhaust as its integer
                        // value.
                        controlCommandParameterValue.SetParameterValue((int)levelValue);
                        break;
                    default:
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithFanCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set MotorThreeWire assignable object default parameter values for GoTo motor limit.
        /// </summary>
        /// <param name="commandType">Commandtype.</param>
        /// <param name="delayValue">Command delay value.</param>
        private void SetDefaultParameterValuesForMotorThreeWireGoToMotorLimit(AssignmentCommandType commandType, int delayValue)
        {
            // Unlike the other setters, the command type is an argument here, so one method serves
            // every motor-limit command of OpenCloseStop. An unregistered command type throws
            // KeyNotFoundException.
            List<ControlCommandParameterValue> applicableControlCommandParameters = defaultAssignableObjectParameterValues[ControlType.OpenCloseStop][commandType];

            // The command must carry exactly one parameter, and it must be Delay. An empty
            // list, or a list of two, even two delays, goes to the exception branch. Checking
            // Count first keeps the [0] index from running on an empty list.
            if (applicableControlCommandParameters.Count == 1 &&
                applicableControlCommandParameters[0].ParameterType == AssignmentCommandParameterType.Delay)
            {
                // Only that single delay parameter is written.
                applicableControlCommandParameters[0].SetParameterValue(delayValue);
            }
            else
            {
                // Check (applicableControlCommandParameters.Count == 1) in SetDefaultParameterValuesForMotorThreeWireGoToMotorLimit is to avoid the possibility that applicableControlCommandParameters may contain null or could miss having element at third argument starting index.
                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithThreeWireMotorCommand);
            }
        }

        /// <summary>
        /// Mutator function to set step number and delay default parameter values for Manual Sequence.
        /// </summary>
        /// <param name="stepNumber">The Step Number.</param>
        /// <param name="delay">The delay value.</param>
        private void SetDefaultParameterValuesForManualSequence(int stepNumber, int delay)
        {
            // Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>> i.e. assignmentType, List<ControlCommandParameterValue> for ManualSequence
            var assignmentCommandTypeForAllControlCommandParameters = defaultAssignableObjectParameterValues[ControlType.ManualSequence];

            // Unlike the single-command setters, this one walks every command type registered for
            // ManualSequence, so each of those command types must have a case in the switch below.
            foreach (var assignmentTypeEntry in assignmentCommandTypeForAllControlCommandParameters)
            {
                List<ControlCommandParameterValue> allControlCommandParameterValues = assignmentTypeEntry.Value;
                AssignmentCommandType assignmentCommandType = assignmentTypeEntry.Key;

                // The step number goes only to the go-to-step command; SequenceStartNext and SequencePrevious receive the
                // delay alone.
                switch (assignmentCommandType)
                {
                    case AssignmentCommandType.GoToSequenceStep:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            switch (controlCommandParameterValue.ParameterType)
                            {
                                case AssignmentCommandParameterType.Delay:
                                    controlCommandParameterValue.SetParameterValue(delay);
                                    break;
                                case AssignmentCommandParameterType.StepNumber:
                                    // With stepNumber 1 and delay 0, for example, the go-to-step
                                    // command ends with StepNumber 1 and Delay 0.
                                    controlCommandParameterValue.SetParameterValue(stepNumber);
                                    break;
                                default:
                                    // Any other parameter type on go-to-step throws.
                                    throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownParameterAttachedWithGoToSequenceStepCommand);
                            }
                        }
                        break;

                    // SequenceStartNext accepts only Delay. Any other parameter type throws on that
                    // parameter, after the earlier ones have already been set.
                    case AssignmentCommandType.SequenceStartNext:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                            {
                                controlCommandParameterValue.SetParameterValue(delay);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownParameterAttachedWithStopCommand);
                            }
                        }
                        break;

                    // SequencePrevious follows the same delay-only rule as SequenceStartNext, with its own exception key.
                    case AssignmentCommandType.SequencePrevious:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                            {
                                controlCommandParameterValue.SetParameterValue(delay);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithPauseCommand);
                            }
                        }
                        break;

                    // Unaffected is accepted but left untouched, so its parameters stay at -1.
                    case AssignmentCommandType.Unaffected:
                        break;

                    default:
                        // Any other command type registered for ManualSequence throws, so adding a
                        // command for this control type to the reference map also needs a case
                        // here. Command types enumerated before the failing one keep what was
                        // already written.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownCommandTypeForManualSequence);
                }
            }
        }

        /// <summary>
        /// Mutator function to set step number and delay default parameter values for Automatic Sequence.
        /// </summary>
        /// <param name="stepNumber">The Step Number.</param>
        /// <param name="pauseTime">The Pause time.</param>
        /// <param name="delay">The delay value.</param>
        private void SetDefaultParameterValuesForAutomaticSequence(int stepNumber, int pauseTime, int delay)
        {
            // Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>> i.e. assignmentType, List<ControlCommandParameterValue> for AutomaticSequence
            var assignmentCommandTypeForAllControlCommandParameters = defaultAssignableObjectParameterValues[ControlType.AutomaticSequence];

            // Walks every command type registered for AutomaticSequence, as the manual-sequence
            // setter does, but with more loop and pause commands to handle.
            foreach (var assignmentTypeEntry in assignmentCommandTypeForAllControlCommandParameters)
            {
                List<ControlCommandParameterValue> allControlCommandParameterValues = assignmentTypeEntry.Value;
                AssignmentCommandType assignmentCommandType = assignmentTypeEntry.Key;

                switch (assignmentCommandType)
                {
                    // Go-to-step takes the step number and the delay. An unexpected parameter type
                    // here throws with the generic unknown-parameter key, not a command-specific
                    // one.
                    case AssignmentCommandType.GoToSequenceStep:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            switch (controlCommandParameterValue.ParameterType)
                            {
                                case AssignmentCommandParameterType.Delay:
                                    controlCommandParameterValue.SetParameterValue(delay);
                                    break;
                                case AssignmentCommandParameterType.StepNumber:
                                    controlCommandParameterValue.SetParameterValue(stepNumber);
                                    break;
                                default:
                                    throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownAssignableObjectParameterType);
                            }
                        }
                        break;

                    // SequenceStop, SequenceContinue, SequenceStartNext and SequencePrevious each carry only
                    // a delay, and any other parameter on them throws.
                    case AssignmentCommandType.SequenceStop:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                            {
                                controlCommandParameterValue.SetParameterValue(delay);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownParameterAttachedWithPauseLoopCommand);
                            }
                        }
                        break;

                    // SequenceContinue gets the same delay as every other command in the sequence,
                    // because one delay argument serves them all.
                    case AssignmentCommandType.SequenceContinue:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                            {
                                controlCommandParameterValue.SetParameterValue(delay);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownParameterAttachedWithResumeCommand);
                            }
                        }
                        break;

                    // SequenceStartNext receives only the delay, not pauseTime.
                    case AssignmentCommandType.SequenceStartNext:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                            {
                                controlCommandParameterValue.SetParameterValue(delay);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownParameterAttachedWithGoToPauseLoopCommand);
                            }
                        }
                        break;

                    case AssignmentCommandType.SequencePrevious:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            if (controlCommandParameterValue.ParameterType == AssignmentCommandParameterType.Delay)
                            {
                                controlCommandParameterValue.SetParameterValue(delay);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownParameterAttachedWithSequencePauseCommand);
                            }
                        }
                        break;

                    // Only SequencePause receives pauseTime. For example, with
                    // pauseTime 5 and delay 0, its PauseTime becomes 5 and its Delay 0.
                    case AssignmentCommandType.SequencePause:
                        foreach (ControlCommandParameterValue controlCommandParameterValue in allControlCommandParameterValues)
                        {
                            switch (controlCommandParameterValue.ParameterType)
                            {
                                case AssignmentCommandParameterType.Delay:
                                    controlCommandParameterValue.SetParameterValue(delay);
                                    break;
                                case AssignmentCommandParameterType.PauseTime:
                                    controlCommandParameterValue.SetParameterValue(pauseTime);
                                    break;
                                default:
                                    throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithGoToSequencePauseCommand);
                            }
                        }
                        break;

                    // Unaffected is skipped here as well and keeps -1.
                    case AssignmentCommandType.Unaffected:
                        break;

                    default:
                        // Any command type not listed above throws, once the command types
                        // enumerated before it have been filled.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnKnownCommandTypeForAutomaticSequence);
                }
            }
        }

        /// <summary>
        /// Mutator function to set GoTo lock state parameter values for Shade/Blind, PartitionWall and Contact closure and
        /// Maintained Contact closure.
        /// </summary>
        /// <param name="controlType">ControlType.</param>
        /// <param name="lockStateValue">Lock state value.</param>
        /// <param name="levelValue">Level value.</param>
        /// <param name="fadeValue">Fade value.</param>
        /// <param name="delayValue">Delay value.</param>
        private void SetDefaultParameterValuesForGoToLockedState(
            ControlType controlType, LevelValuesForLockState lockStateValue, int levelValue, int fadeValue, int delayValue)
        {
            // Generic lock-state setter for whichever control type is passed. That control type
            // must have GoToLockState in the reference map, or the indexer throws.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[controlType][AssignmentCommandType.GoToLockState])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.LockState:
                        // The lock state is stored as the enum's integer value in LockState.
                        controlCommandParameterValue.SetParameterValue((int)lockStateValue);
                        break;
                    case AssignmentCommandParameterType.LockedLevel:
                        // The level goes into LockedLevel, the same parameter type the device
                        // locked-state setter uses.
                        controlCommandParameterValue.SetParameterValue(levelValue);
                        break;
                    case AssignmentCommandParameterType.Fade:
                        controlCommandParameterValue.SetParameterValue(fadeValue);
                        break;
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    default:
                        // Unknown parameter types throw with the generic unknown-parameter key.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownAssignableObjectParameterType);
                }
            }
        }

        /// <summary>
        /// Mutator function to set parameters for security flash assignable.
        /// </summary>
        /// <param name="delayValue">The delay Value.</param>
        /// <param name="maxLevelValue">The maximum level value</param>
        /// <param name="minLevelValue">The minimum level value</param>
        /// <param name="fadeRateValue">The fade Rate Value.</param>
        /// <param name="securityAssignmentTypeValue">The security assignment type Value.</param>
        /// <param name="securityRestoreValue">The security restore Value.</param>
        /// <param name="securityLockStateValue">The security lock state Value.</param>
        private void SetDefaultParameterValuesForDimmedGoToSecurityFlash(int delayValue, int maxLevelValue, int minLevelValue, int fadeRateValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            // Fills the Dimmed security flash command with a fade rate, one value combining max
            // and min flash levels, a delay and the security options.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[ControlType.Dimmed][AssignmentCommandType.GoToSecurityFlash])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.FlashRate:
                        controlCommandParameterValue.SetParameterValue(fadeRateValue);
                        break;
                    case AssignmentCommandParameterType.SecurityFlashLevel:
                        // The max and min levels are passed to
                        // Utilities.CalculateSecurityMaxMinFlashValue as uint, and the result is
                        // cast back to int. In an unchecked context a negative level wraps to a
                        // large unsigned number instead of throwing.
                        controlCommandParameterValue.SetParameterValue((int)Utilities.CalculateSecurityMaxMinFlashValue((uint)maxLevelValue, (uint)minLevelValue));
                        break;
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case (AssignmentCommandParameterType.SecurityOptions):
                        // The product type decides the options. For the product families named in
                        // this check, SecurityOptions is forced to 0 and the three security
                        // arguments are ignored; for other products it is computed from them.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
                        {
                            controlCommandParameterValue.SetParameterValue(0);
                        }
                        else
                        {
                            // CalculateSecurityOptionsValue combines assignment type, restore and
                            // lock state into one number, which is stored as int.
                            controlCommandParameterValue.SetParameterValue(
                                (int)AssignmentCommandParameter.CalculateSecurityOptionsValue(
                                    securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        }
                        break;
                    default:
                        // Any other parameter type on the security flash command throws.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithSecurityFlashCommand);
                }
            }
        }

        /// <summary>
        /// Mutator function to set security flash default parameter values for White Tune.
        /// </summary>
        /// <param name="delayValue">The delay Value.</param>
        /// <param name="maxLevelValue">The maximum level value</param>
        /// <param name="minLevelValue">The minimum level value</param>
        /// <param name="fadeRateValue">The fade Rate Value.</param>
        /// <param name="securityAssignmentTypeValue">The security assignment type Value.</param>
        /// <param name="securityRestoreValue">The security restore Value.</param>
        /// <param name="securityLockStateValue">The security lock state Value.</param>
        private void SetDefaultParameterValuesForWhiteTuneGoToSecurityFlash(int delayValue, int maxLevelValue, int minLevelValue, int fadeRateValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            // Runs the same steps as the Dimmed security flash setter, but for WhiteTune. A change
            // to one of these two methods doesn't reach the other.
            foreach (ControlCommandParameterValue controlCommandParameterValue in defaultAssignableObjectParameterValues[ControlType.WhiteTune][AssignmentCommandType.GoToSecurityFlash])
            {
                switch (controlCommandParameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.FlashRate:
                        controlCommandParameterValue.SetParameterValue(fadeRateValue);
                        break;
                    case AssignmentCommandParameterType.SecurityFlashLevel:
                        // Uses the same uint conversion and the same max/min combination as the
                        // Dimmed setter.
                        controlCommandParameterValue.SetParameterValue((int)Utilities.CalculateSecurityMaxMinFlashValue((uint)maxLevelValue, (uint)minLevelValue));
                        break;
                    case AssignmentCommandParameterType.Delay:
                        controlCommandParameterValue.SetParameterValue(delayValue);
                        break;
                    case (AssignmentCommandParameterType.SecurityOptions):
                        // The product type is read from the configuration singleton at call time,
                        // so the stored option depends on the product type set when the defaults
                        // are filled.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
                        {
                            controlCommandParameterValue.SetParameterValue(0);
                        }
                        else
                        {
                            controlCommandParameterValue.SetParameterValue(
                                (int)AssignmentCommandParameter.CalculateSecurityOptionsValue(
                                    securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        }
                        break;
                    default:
                        // Any other parameter type on this command throws with the shared security
                        // flash key.
                        throw new BelridorException(I18NStringKey.UIAppStringRes_DomainObjectFramework_UnknownParameterAttachedWithSecurityFlashCommand);
                }
            }
        }
    }
}
