/*
 * Builds a table that maps every assignment command group to its default off command and the
 * starting parameter values that go with it. A single private loader walks all values of the group
 * enumeration. For each group, one switch picks a command type and fills a fresh parameter list,
 * and the pair is then stored with the list wrapped read-only in the defaultOffValues field, which
 * is shared with the rest of this partial singleton. A few branches read the configured product
 * type while loading, so the stored table reflects whichever product family was configured when
 * the loader ran. Groups that keep the Unknown command type are left out of the table, and any
 * group the switch does not name stops loading with an error.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// Loads default off values
        /// </summary>
        private void LoadDefaultOffValues()
        {
            // A new dictionary replaces any earlier one, so calling the loader again rebuilds the
            // whole table from the current configuration rather than merging into it.
            this.defaultOffValues = new Dictionary<AssignmentCommandGroup, DefaultOffInformation>();
            // Enum.GetValues yields every declared member, so a member added to
            // AssignmentCommandGroup without its own case here falls to the default branch and
            // makes the whole load throw.
            foreach (AssignmentCommandGroup commandGroup in Enum.GetValues(typeof(AssignmentCommandGroup)))
            {
               // Each pass starts at Unknown; a case that leaves it unchanged keeps its group out
               // of the table through the check after the switch.
               AssignmentCommandType commandType = AssignmentCommandType.Unknown;

                // List to hold default parameter and values
                List<ControlCommandParameterValue> defaultParameterAndValues = new List<ControlCommandParameterValue>();

                // Each case sets the command type and appends parameter values to a list created
                // for this pass only, so no two entries share a list. Cases that set a command but
                // add no parameters, such as AutomaticSequence or MotorLimit, still produce an entry
                // whose list is empty.
                switch (commandGroup)
                {
                    case AssignmentCommandGroup.AreaScene:
                        commandType = AssignmentCommandType.GotoScene;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        // AreaScene differs from the two shade group preset groups below only in this
                        // scene number, which here comes from OffSceneNumber and is cast to int.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SceneNumber, (int)this.OffSceneNumber));
                        break;
                    case AssignmentCommandGroup.AreaLockState:
                        commandType = AssignmentCommandType.GoToDeviceLockState;
                        // The preset form carries LockState as 1 (Unlocked) alongside an explicit
                        // Delay of 0. The same three-value set reappears in the
                        // three lock state groups' branch for products that are not Quantum Resi or
                        // RadioRa3.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.LockState, 1));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.LockedLevel, 0));
                        break;
                    case AssignmentCommandGroup.ContactClosureMaintainedLevel:
                        commandType = AssignmentCommandType.GoToMaintainedClosureLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.MaintainedClosureLevel, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.TimeClockState:
                        commandType = AssignmentCommandType.SetTimeClockState;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        // The time clock and Hyperion state groups both start their own
                        // state parameter at 4 (time clock enabled, Hyperion overridden until end of day),
                        // with a delay of 0.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.TimeClockState, 4));
                        break;
                    case AssignmentCommandGroup.DimmedLevel:
                        commandType = AssignmentCommandType.GotoLevel;
                        // DimmedLevel is the one group whose literal Fade starts above zero, at
                        // 8, while its level and delay stay 0.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 8));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.DaylightingTSP:
                        commandType = AssignmentCommandType.SetDaylightingTSP;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.QSShadeLevel:
                        commandType = AssignmentCommandType.GoToShadeLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.DMX3ChannelLighting:
                        commandType = AssignmentCommandType.GoToDMXColorLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ColorLevel, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.FanSpeed:
                        commandType = AssignmentCommandType.GotoSpeed;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FanSpeed, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.OccupiedLevel:
                        // Product family decides only the command here: Quantum or myRoom products
                        // get SetOccupiedLevelAndEvaluate and others get SetOccupiedLevel. Both receive the
                        // same fade, level and delay values added after the branch.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                        {
                            commandType = AssignmentCommandType.SetOccupiedLevelAndEvaluate;
                        }
                        else
                        {
                            commandType = AssignmentCommandType.SetOccupiedLevel;
                        }
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.UnoccupiedLevel:
                        // Same pattern as OccupiedLevel: the product check picks between
                        // SetUnoccupiedLevelAndEvaluate and SetUnOccupiedLevel, and the level and delay parameters
                        // below are shared by both outcomes.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                        {
                            commandType = AssignmentCommandType.SetUnoccupiedLevelAndEvaluate;
                        }
                        else
                        {
                            commandType = AssignmentCommandType.SetUnOccupiedLevel;
                        }
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.TimeClockMode:
                        commandType = AssignmentCommandType.SetTimeClockMode;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.TimeClockMode, 0));
                        break;
                    case AssignmentCommandGroup.OccupancyState:
                        // AfterHoursState starts at 1 (enabled) rather than 0 here, while the delay stays 0
                        // as in the other groups.
                        commandType = AssignmentCommandType.SetAfterHoursState;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.AfterHoursState, 1));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    // AutomaticSequence, ManualSequence, HyperionMode, Variable and
                    // DMX1ChannelIntegration all map to Unaffected with no parameters, so their
                    // entries differ only by key.
                    case AssignmentCommandGroup.AutomaticSequence:
                        commandType = AssignmentCommandType.Unaffected;
                        break;
                    case AssignmentCommandGroup.QSGrafikEyeLockState:
                    case AssignmentCommandGroup.KeyPadLockState:
                    case AssignmentCommandGroup.ContactClosureInterfaceLockState:
                        // Three groups share this branch. Its product check is
                        // IsQuantumResiOrRadioRa3, a different test from the Quantum-or-myRoom
                        // check used by the occupied and unoccupied level groups, so the two sets of
                        // groups can switch on different product families.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            commandType = AssignmentCommandType.GotoLevelWithOptions;
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                            // LevelOptions 16 (Unlock) appears only in this branch; the fade, level and
                            // delay values beside it are all 0.
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.LevelOptions, 16));
                        }
                        else
                        {
                            // Outside Quantum Resi and RadioRa3, the lock state groups use
                            // GoToLockState with the same unlocked, zero-delay
                            // and zero locked level values as the AreaLockState group, although AreaLockState
                            // itself sends GoToDeviceLockState.
                            commandType = AssignmentCommandType.GoToLockState;
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.LockState, 1));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                            defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.LockedLevel, 0));
                        }
                        break;
                    case AssignmentCommandGroup.FanExhaust:
                        commandType = AssignmentCommandType.GotoExhaust;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.FanExhaust, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    // The shade group presets reuse the AreaScene command GotoScene but take
                    // their scene number from ShadeGroupOffSceneNumber instead of OffSceneNumber.
                    case AssignmentCommandGroup.ShadeGroupPreset:
                    case AssignmentCommandGroup.VenetianShadeGroupPreset:
                        commandType = AssignmentCommandType.GotoScene;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SceneNumber, (int)this.ShadeGroupOffSceneNumber));
                        break;
                    // SwitchedLevel and ReceptacleSwitch share one command and one parameter set, with
                    // Delay starting at 0 next to zero fade and level.
                    case AssignmentCommandGroup.SwitchedLevel:
                    case AssignmentCommandGroup.ReceptacleSwitch:
                        commandType = AssignmentCommandType.GotoSwitchedLevel;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.SwitchedLevel, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.WallState:
                        commandType = AssignmentCommandType.GoToWallState;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        // WallState starts at 1 (close) here. It is one of the few flags in
                        // this table that begins non-zero, alongside LockState,
                        // AfterHoursState, PulseTime and DaliEmergencyTestType.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.WallState, 1));
                        break;
                    case AssignmentCommandGroup.ControlThirdParty:
                        commandType = AssignmentCommandType.GoToIntegrationCommand;
                        // ControlThirdParty is the only group whose Delay starts at 1 instead of 0,
                        // and it carries no level parameter.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 1));
                        break;
                    case AssignmentCommandGroup.ManualSequence:
                        commandType = AssignmentCommandType.Unaffected;
                        break;
                    case AssignmentCommandGroup.HyperionMode:
                        commandType = AssignmentCommandType.Unaffected;
                        break;
                    case AssignmentCommandGroup.HyperionState:
                        commandType = AssignmentCommandType.SetHyperionState;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.HyperionState, 4));
                        break;
                    case AssignmentCommandGroup.ContactClosurePulsedLevel:
                        commandType = AssignmentCommandType.Pulse;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.PulseTime, 1));
                        break;
                    case AssignmentCommandGroup.MotorLimit:
                        commandType = AssignmentCommandType.Stop;
                        break;
                    case AssignmentCommandGroup.DaliEmergencyTestGroup:
                        commandType = AssignmentCommandType.StartDaliEmergencyTest;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DaliEmergencyTestType, 1));
                        break;
                    case AssignmentCommandGroup.HVACData:
                        commandType = AssignmentCommandType.HVACGoToSystemMode;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.HVACSystemMode, 0));
                        break;
                    case AssignmentCommandGroup.Variable:
                        commandType = AssignmentCommandType.Unaffected;
                        break;
                    case AssignmentCommandGroup.DMX1ChannelIntegration:
                        commandType = AssignmentCommandType.Unaffected;
                        break;
                    case AssignmentCommandGroup.QedGroup:
                        // QedGroup gets GotoQedPosition and, like the groups that map to
                        // Unaffected, carries no parameters.
                        commandType = AssignmentCommandType.GotoQedPosition;
                        break;
                    case AssignmentCommandGroup.VenetianBlind:
                        commandType = AssignmentCommandType.GoToShadeLevelWithTilt;
                        // The venetian blind form lists BlindsTilt and Delay before ShadeLevel,
                        // while the fan exhaust group above lists Fade, FanExhaust and then
                        // Delay. Both start every value at 0.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.BlindsTilt, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.ShadeLevel, 0));
                        break;
                    case AssignmentCommandGroup.GreenTrimGroup:
                        commandType = AssignmentCommandType.GoToGreenTrim;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.TrimLevelPercentage, 0));
                        // The green trim group takes its level from
                        // DefaultUnaffectedParameterValueForBlindShades and its fade from
                        // DefaultFadeParameterValueForGreenMode instead of literal zeros. Changing
                        // the first constant also changes every rentable space default below.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Fade, DefaultFadeParameterValueForGreenMode));
                        break;
                    case AssignmentCommandGroup.Door:
                        commandType = AssignmentCommandType.Close;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Delay, 0));
                        break;
                    case AssignmentCommandGroup.TemperatureSensors:
                        commandType = AssignmentCommandType.TemperatureSensors;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.Level, 0));
                        break;
                    case AssignmentCommandGroup.LoadState:
                        commandType = AssignmentCommandType.GoToLoadState;
                        // commandType must be set before this call because it is passed in. Both
                        // chroma groups send GoToLoadState and differ only in the ControlType
                        // handed to GetDefaultParameterValuesForChromaZone, whose returned values
                        // are appended as a range.
                        defaultParameterAndValues.AddRange(this.GetDefaultParameterValuesForChromaZone(commandType, ControlType.Oblania));
                        break;
                    case AssignmentCommandGroup.CCTOnly:
                        commandType = AssignmentCommandType.GoToLoadState;
                        defaultParameterAndValues.AddRange(this.GetDefaultParameterValuesForChromaZone(commandType, ControlType.ColorSmartLamp));
                        break;
                    case AssignmentCommandGroup.NaturalLightOptimizer:
                        commandType = AssignmentCommandType.SetNaturalLightOptimizerEnabledState;
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.NaturalLightOptimizerEnabledState, 0));
                        break;
                    case AssignmentCommandGroup.UpdateRentableSpaceProperties:
                        commandType = AssignmentCommandType.UpdateRentableSpaceProperties;
                        // All six rentable space parameters start at
                        // DefaultUnaffectedParameterValueForBlindShades, the same constant used
                        // for the green trim level above.
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.RentedSpaceState, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.AutomationEnabled, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.InitialEntryPending, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.TurnDownSceneActivationPending, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.DoNotDisturbState, DefaultUnaffectedParameterValueForBlindShades));
                        defaultParameterAndValues.Add(new ControlCommandParameterValue(AssignmentCommandParameterType.MakeUpRoomState, DefaultUnaffectedParameterValueForBlindShades));
                        break;
                    // Case label order does not matter in a C# switch, so the Unknown, BacklightIntensity
                    // and StatusIntensity cases below still match before this default. Only a group named
                    // by no case reaches the throw, which aborts the loader and leaves the
                    // dictionary holding just the groups already processed.
                    default:
                        throw new BelridorException(I18NStringKey.Fatal10);
                    // These groups break with the command still Unknown, so they never get
                    // an entry in defaultOffValues. The sixteen after StatusIntensity are named by
                    // callers and stand for no command this table knows, so they have no off value.
                    case AssignmentCommandGroup.Unknown:
                        break;
                    case AssignmentCommandGroup.BacklightIntensity:
                        break;
                    case AssignmentCommandGroup.StatusIntensity:
                    case AssignmentCommandGroup.RGBVariables:
                    case AssignmentCommandGroup.EqHvac:
                    case AssignmentCommandGroup.EqBinaryOutput:
                    case AssignmentCommandGroup.EqAudioVideo:
                    case AssignmentCommandGroup.ShadelineRecallPositionOpen:
                    case AssignmentCommandGroup.ShadelineRecalllPositionClose:
                    case AssignmentCommandGroup.ShadelineRecallPositionPreset1:
                    case AssignmentCommandGroup.ShadelineRecallPositionPreset2:
                    case AssignmentCommandGroup.AssignablesSceneLevel:
                    case AssignmentCommandGroup.DeviceIcon:
                    case AssignmentCommandGroup.DimmedZone:
                    case AssignmentCommandGroup.OccupiedLevelButton:
                    case AssignmentCommandGroup.OccupiedScheduleState:
                    case AssignmentCommandGroup.UnoccupiedLevelButton:
                    case AssignmentCommandGroup.UnoccupiedScheduleState:
                    case AssignmentCommandGroup.Raise:
                        break;
                }

                // If command type is available add to default off values
                if (commandType != AssignmentCommandType.Unknown)
                {
                    // Dictionary.Add throws on a key that is already present, so each group value
                    // must reach this line only once. AsReadOnly wraps the list, so holders of an
                    // entry cannot add or remove parameters through it.
                    this.defaultOffValues.Add(commandGroup, new DefaultOffInformation(commandType, defaultParameterAndValues.AsReadOnly()));
                }
            }
        }

    }
}
