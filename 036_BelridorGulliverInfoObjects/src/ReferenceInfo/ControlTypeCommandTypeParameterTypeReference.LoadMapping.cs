/*
 * Builds the reference tables that say, for each control type, which assignment commands it
 * accepts and which parameter types each command takes, and fills in the values each parameter can
 * show. The work happens in one method, LoadMappingInformation. It first runs the shared
 * initialisers and dictionary loaders. It then registers each control type and command pair with
 * its parameter list. Most pairs go through a local helper that also computes and stores display
 * values. A few pairs are wired by hand with only some of those steps. The method ends with the
 * rentable-space display parameters.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This class returns a list of command types for a control type
    /// </summary>
    public partial class ControlTypeCommandTypeParameterTypeReference
    {
        /// <summary>
        /// Runs every registration in a fixed order. The initialise and load calls run first, then
        /// the per-type command mappings, and last the rentable-space display parameters. Each
        /// mapping reaches the tables only through AddCommandParametersToCommandType,
        /// AddPossibleDisplayParametersToControlTypeCommandType and
        /// AddListOfDisplayValuesToControlCommandDictionary. A new command for a type goes in by
        /// adding one more call here, either through AddCommandMapping or through the separate
        /// steps. Which steps a pair receives decides whether it gets display values.
        /// </summary>
        private void LoadMappingInformation()
        {
            // Control Information Infrastructure
            InitializeControlCommandParameterReferenceMap();

            // Command to Control Command Group/Subgroup Mapping Information
            InitializeAssignmentCommanGroupInfoReferenceMap();

            // Assignment Object Type to Control Group Type mapping for all Command Group/Subgroup.
            InitializeAssignObjectTypeControlTypeCommanGroupReferenceMap();

            // to set the display values for the control types
            InitializeControlCommandDisplayParameterValuesReferenceMap();

            // Unaffected command mapped for all control types 
            AddUnaffectedCommandToAllControlTypes();

            // to load the "control type" + "Control Command Group Type" combination dictionary
            LoadControlTypeCommandGroupDictionary();

            // to load the "Assignment Object Type" + "Control Command Group Type" combination dictionary
            LoadAssignObjectTypeControlTypeCommandGroupDictionary();

            // Each block assigns this variable a new list before use, so reassigning it never
            // changes a list already handed to an earlier call. Several blocks pass one instance
            // to more than one pair. Changing such a list in place, instead of assigning a new
            // one, could alter what those pairs see if the callee keeps the reference.
            List<AssignmentCommandParameterType> commandParameters;
            // Used only in the blocks that run the mapping steps by hand (OpenCloseStop and the green-trim
            // colour types). It holds the list returned for one pair until that list is stored for
            // the same pair.
            List<ParameterValueDisplayObject> displayValues;

            // Runs the three registration steps for one pair, always in this order. The parameter
            // list is stored first. Display values are then computed for the same control type and
            // command. The returned list is stored against that pair. A pair registered by calling
            // only the first step, as the OpenCloseStop, time-clock mode and some green-trim pairs are,
            // gets no display values from this path.
            void AddCommandMapping(ControlType controlType, AssignmentCommandType commandType, List<AssignmentCommandParameterType> parameters)
            {
                AddCommandParametersToCommandType(controlType, commandType, parameters);
                // The returned list goes straight into the dictionary call on the next line, with
                // no null or empty check here. Whatever this call returns for a pair with no
                // parameters is stored as is.
                List<ParameterValueDisplayObject> values = AddPossibleDisplayParametersToControlTypeCommandType(controlType, commandType);
                AddListOfDisplayValuesToControlCommandDictionary(values, controlType, commandType);
            }

            // Dimming. 
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level };
            // Each list keeps the order in which it is written. The same parameter set appears in
            // different orders for different types. For example, ShadeGroupState puts Fade before
            // Delay, and the shade-level command with tilt orders its parameters differently for
            // blind groups and single blinds. Copy an existing list exactly when adding a similar
            // type.
            AddCommandMapping(ControlType.Dimmed, AssignmentCommandType.GotoLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.LevelOptions };
            // The with-options variant takes the GotoLevel parameters plus LevelOptions as a
            // fourth entry. Switched, QSGrafikEye, the lockable types, ContactClosureInterface, HWIContactClosureInput and
            // WhiteTune repeat this pattern. Switched uses SwitchedLevel instead of Level.
            AddCommandMapping(ControlType.Dimmed, AssignmentCommandType.GotoLevelWithOptions, commandParameters);

            //Security Light
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SecurityLevel };
            // Every security command list starts with SecurityOptions, for dimmed, switched,
            // dimmed-group and venetian-blind types alike. It is followed by Delay, or by the
            // level for blinds.
            AddCommandMapping(ControlType.Dimmed, AssignmentCommandType.GoToSecurityLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.FlashRate, AssignmentCommandParameterType.MaxLevel, AssignmentCommandParameterType.MinLevel };
            // Dimmed Flash carries MaxLevel and MinLevel. Switched Flash below carries only Delay
            // and FlashRate, so a switched flash has no level bounds to set.
            AddCommandMapping(ControlType.Dimmed, AssignmentCommandType.Flash, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityFlashLevel, AssignmentCommandParameterType.FlashRate };
            AddCommandMapping(ControlType.Dimmed, AssignmentCommandType.GoToSecurityFlash, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.TrimLevelPercentage, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade };
            // GoToGreenTrim takes no Delay, only TrimLevelPercentage, Level and Fade. WhiteTune
            // and the four colour-tunable types use this same three-entry list.
            AddCommandMapping(ControlType.Dimmed, AssignmentCommandType.GoToGreenTrim, commandParameters);

            // NonDimming.
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SwitchedLevel };
            AddCommandMapping(ControlType.Switched, AssignmentCommandType.GotoSwitchedLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SwitchedLevel };
            // ReceptacleSwitch receives only GotoSwitchedLevel. It has none of the options,
            // flash or security commands that Switched gets.
            AddCommandMapping(ControlType.ReceptacleSwitch, AssignmentCommandType.GotoSwitchedLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SwitchedLevel, AssignmentCommandParameterType.LevelOptions };
            AddCommandMapping(ControlType.Switched, AssignmentCommandType.GotoLevelWithOptions, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.FlashRate };
            AddCommandMapping(ControlType.Switched, AssignmentCommandType.Flash, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SecuritySwitchedLevel };
            AddCommandMapping(ControlType.Switched, AssignmentCommandType.GoToSecuritySwitchedLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecuritySwitchedFlashLevel, AssignmentCommandParameterType.FlashRate };
            AddCommandMapping(ControlType.Switched, AssignmentCommandType.GoToSecuritySwitchedFlash, commandParameters);

            // Area
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SceneNumber };
            // AreaState collects scene, slider, daylighting, Hyperion, after-hours, occupancy and lock
            // commands. Several of these are repeated for OccupancyGroup and Hyperion further down
            // with the same parameter sets.
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.GotoScene, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.CsdIdForSlider, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetActiveSlider, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            // SetDaylightingState carries only Delay, so the command itself names the action and
            // no state value is chosen.
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetDaylightingState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.HyperionState, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetHyperionState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.HyperionMode, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetHyperionMode, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.AfterHoursState, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetAfterHoursState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level };
            // One list instance serves both SetOccupiedLevel and SetOccupiedLevelAndEvaluate. The
            // two commands therefore share Delay, Fade and Level in that order.
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetOccupiedLevel, commandParameters);
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetOccupiedLevelAndEvaluate, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Level };
            // The unoccupied-level commands omit Fade, unlike their occupied counterparts. The
            // list is again shared between the plain and the evaluate variants.
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetUnOccupiedLevel, commandParameters);
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.LockState, AssignmentCommandParameterType.LockedLevel, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AreaState, AssignmentCommandType.GoToDeviceLockState, commandParameters);

            // Shade group
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SceneNumber };
            // ShadeGroupState gets scene, level and five motion commands. The motion commands take no
            // parameters but are still registered, so they appear as valid commands for the type.
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.GotoScene, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.ShadeLevel };
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.GoToShadeLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>();
            // An empty list, not null, marks a command with no parameters. It still goes through
            // the display-value steps like any other pair.
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.Open, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>();
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.Close, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>();
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.Stop, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>();
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.StopAfterOpen, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>();
            AddCommandMapping(ControlType.ShadeGroupState, AssignmentCommandType.StopAfterClose, commandParameters);

            // Venetian blind groups
            foreach (ControlType venetianGroupType in new[] { ControlType.VenetianShadeGroupState, ControlType.SoftSheerShadeGroupState })
            {
                // The loop body builds new lists on every pass. VenetianShadeGroupState and
                // SoftSheerShadeGroupState therefore receive equal but separate parameter lists for the
                // same seven commands.
                commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SceneNumber };
                AddCommandMapping(venetianGroupType, AssignmentCommandType.GotoScene, commandParameters);

                commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.BlindsTilt, AssignmentCommandParameterType.ShadeLevel };
                // Groups order this as Delay, BlindsTilt, ShadeLevel. The single VenetianBlind
                // mapping further down uses ShadeLevel, BlindsTilt, Delay.
                AddCommandMapping(venetianGroupType, AssignmentCommandType.GoToShadeLevelWithTilt, commandParameters);

                commandParameters = new List<AssignmentCommandParameterType>();
                AddCommandMapping(venetianGroupType, AssignmentCommandType.Stop, commandParameters);

                commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
                // For venetian types the stop-after, open and close commands each take
                // VenetianBlindAffectedProperties. Plain Stop takes nothing, which matches the
                // non-venetian ShadeGroupState.
                AddCommandMapping(venetianGroupType, AssignmentCommandType.StopAfterOpen, commandParameters);

                commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
                AddCommandMapping(venetianGroupType, AssignmentCommandType.StopAfterClose, commandParameters);

                commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
                AddCommandMapping(venetianGroupType, AssignmentCommandType.OpenVenetianBlind, commandParameters);

                commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
                AddCommandMapping(venetianGroupType, AssignmentCommandType.CloseVenetianBlind, commandParameters);
            }

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.ShadeLevel };
            // TiltOnlyShadeGroupState receives only GoToShadeLevel, with the same three parameters as
            // ShadeGroupState's level command. It gets no scene or motion commands here.
            AddCommandMapping(ControlType.TiltOnlyShadeGroupState, AssignmentCommandType.GoToShadeLevel, commandParameters);

            // One helper call per type. These three types get their commands from that helper
            // rather than from inline lists in this method.
            AddMappingForNonVenetiansShadeGroup(ControlType.SawDust);
            AddMappingForNonVenetiansShadeGroup(ControlType.Qed);
            AddMappingForNonVenetiansShadeGroup(ControlType.QSShade);

            // Motor
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            // OpenCloseStop pairs are registered with the parameter step alone. OpenMotor and CloseMotor
            // share one list holding Delay. The three stop commands each get their own empty list.
            AddCommandParametersToCommandType(ControlType.OpenCloseStop, AssignmentCommandType.OpenMotor, commandParameters);
            AddCommandParametersToCommandType(ControlType.OpenCloseStop, AssignmentCommandType.CloseMotor, commandParameters);
            AddCommandParametersToCommandType(ControlType.OpenCloseStop, AssignmentCommandType.Stop, new List<AssignmentCommandParameterType>());
            AddCommandParametersToCommandType(ControlType.OpenCloseStop, AssignmentCommandType.StopAfterOpen, new List<AssignmentCommandParameterType>());
            AddCommandParametersToCommandType(ControlType.OpenCloseStop, AssignmentCommandType.StopAfterClose, new List<AssignmentCommandParameterType>());
            // Display values are computed and stored only for OpenMotor, CloseMotor and Stop.
            // StopAfterOpen and StopAfterClose for OpenCloseStop receive parameters but no entry from
            // these two steps.
            displayValues = AddPossibleDisplayParametersToControlTypeCommandType(ControlType.OpenCloseStop, AssignmentCommandType.OpenMotor);
            AddListOfDisplayValuesToControlCommandDictionary(displayValues, ControlType.OpenCloseStop, AssignmentCommandType.OpenMotor);
            displayValues = AddPossibleDisplayParametersToControlTypeCommandType(ControlType.OpenCloseStop, AssignmentCommandType.CloseMotor);
            AddListOfDisplayValuesToControlCommandDictionary(displayValues, ControlType.OpenCloseStop, AssignmentCommandType.CloseMotor);
            displayValues = AddPossibleDisplayParametersToControlTypeCommandType(ControlType.OpenCloseStop, AssignmentCommandType.Stop);
            AddListOfDisplayValuesToControlCommandDictionary(displayValues, ControlType.OpenCloseStop, AssignmentCommandType.Stop);

            //Fan
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.FanSpeed };
            // FanSpeed uses GotoSpeed with FanSpeed. FanExhaust is a separate control type with its own
            // command, GotoExhaust, which also takes Fade.
            AddCommandMapping(ControlType.FanSpeed, AssignmentCommandType.GotoSpeed, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.FanExhaust };
            AddCommandMapping(ControlType.FanExhaust, AssignmentCommandType.GotoExhaust, commandParameters);

            // Contact closures
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.MaintainedClosureLevel };
            // Maintained closures take a level with Delay and Fade. Pulsed closures take Delay and
            // PulseTime. The partition wall below follows the same two-parameter pattern with
            // WallState.
            AddCommandMapping(ControlType.ContactClosureMaintained, AssignmentCommandType.GoToMaintainedClosureLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.PulseTime };
            AddCommandMapping(ControlType.ContactClosurePulsed, AssignmentCommandType.Pulse, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.WallState };
            AddCommandMapping(ControlType.PartitionWall, AssignmentCommandType.GoToWallState, commandParameters);

            // Time clock
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.TimeClockState };
            AddCommandMapping(ControlType.TimeClockState, AssignmentCommandType.SetTimeClockState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.TimeClockMode };
            // SetTimeClockMode is registered with its parameter list only and gets no display
            // values. Its list has no Delay, unlike SetTimeClockState above.
            AddCommandParametersToCommandType(ControlType.TimeClockState, AssignmentCommandType.SetTimeClockMode, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.LockState, AssignmentCommandParameterType.LockedLevel, AssignmentCommandParameterType.Delay };
            // QSGrafikEye gets the lock and with-options commands through its own lists. Their
            // contents match the lockable-types lists further down.
            AddCommandMapping(ControlType.QSGrafikEye, AssignmentCommandType.GoToLockState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.LevelOptions };
            AddCommandMapping(ControlType.QSGrafikEye, AssignmentCommandType.GotoLevelWithOptions, commandParameters);

            // Occupancy
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.AfterHoursState, AssignmentCommandParameterType.Delay };
            // OccupancyGroup repeats AreaState's after-hours and occupied/unoccupied mappings with the
            // same parameter order, but through newly built lists.
            AddCommandMapping(ControlType.OccupancyGroup, AssignmentCommandType.SetAfterHoursState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level };
            AddCommandMapping(ControlType.OccupancyGroup, AssignmentCommandType.SetOccupiedLevel, commandParameters);
            AddCommandMapping(ControlType.OccupancyGroup, AssignmentCommandType.SetOccupiedLevelAndEvaluate, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Level };
            AddCommandMapping(ControlType.OccupancyGroup, AssignmentCommandType.SetUnOccupiedLevel, commandParameters);
            AddCommandMapping(ControlType.OccupancyGroup, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.HyperionState, AssignmentCommandParameterType.Delay };
            // The Hyperion control type takes the same state and mode commands, with the same
            // parameters, as AreaState.
            AddCommandMapping(ControlType.Hyperion, AssignmentCommandType.SetHyperionState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.HyperionMode, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.Hyperion, AssignmentCommandType.SetHyperionMode, commandParameters);

            // Sequences
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.StepNumber, AssignmentCommandParameterType.Delay };
            // AutomaticSequence gets six commands. Only GoToSequenceStep and SequencePause take a value
            // besides Delay.
            AddCommandMapping(ControlType.AutomaticSequence, AssignmentCommandType.GoToSequenceStep, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AutomaticSequence, AssignmentCommandType.SequenceStop, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.PauseTime, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AutomaticSequence, AssignmentCommandType.SequencePause, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AutomaticSequence, AssignmentCommandType.SequenceStartNext, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AutomaticSequence, AssignmentCommandType.SequenceContinue, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.AutomaticSequence, AssignmentCommandType.SequencePrevious, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.StepNumber, AssignmentCommandParameterType.Delay };
            // ManualSequence receives three of the AutomaticSequence commands: step, start-next and
            // previous. It has no stop, pause or continue, so those are never offered for it.
            AddCommandMapping(ControlType.ManualSequence, AssignmentCommandType.GoToSequenceStep, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.ManualSequence, AssignmentCommandType.SequenceStartNext, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.ManualSequence, AssignmentCommandType.SequencePrevious, commandParameters);

            // Keypads
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.ComponentNumberRange, AssignmentCommandParameterType.IntensityType, AssignmentCommandParameterType.IntensityValue };
            // One list instance serves all four keypad pairs. KeyPad and AlisseKeypad therefore
            // get identical backlight and status intensity parameters.
            AddCommandMapping(ControlType.KeyPad, AssignmentCommandType.SetBacklightIntensity, commandParameters);
            AddCommandMapping(ControlType.KeyPad, AssignmentCommandType.SetStatusIntensity, commandParameters);
            AddCommandMapping(ControlType.AlisseKeypad, AssignmentCommandType.SetBacklightIntensity, commandParameters);
            AddCommandMapping(ControlType.AlisseKeypad, AssignmentCommandType.SetStatusIntensity, commandParameters);

            // Every type in this array gets both GoToLockState and GotoLevelWithOptions from the
            // two loops below. Adding a type here gives it both commands, and removing one takes
            // both away.
            ControlType[] lockableControlTypes =
            {
                ControlType.KeyPad, ControlType.AlisseKeypad, ControlType.Switch, ControlType.VCRX,
                ControlType.DKP, ControlType.QSSlider, ControlType.Dimmer, ControlType.GrafikTSlider
            };

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.LockState, AssignmentCommandParameterType.LockedLevel, AssignmentCommandParameterType.Delay };
            // The same list instance is passed for all eight lockable types. The with-options loop
            // below likewise shares its one list across the array.
            foreach (ControlType lockableType in lockableControlTypes)
            {
                AddCommandMapping(lockableType, AssignmentCommandType.GoToLockState, commandParameters);
            }

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.LevelOptions };
            foreach (ControlType lockableType in lockableControlTypes)
            {
                AddCommandMapping(lockableType, AssignmentCommandType.GotoLevelWithOptions, commandParameters);
            }

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.LockState, AssignmentCommandParameterType.LockedLevel, AssignmentCommandParameterType.Delay };
            // ContactClosureInterface and HWIContactClosureInput are mapped outside the lockable array. They get the same two
            // commands and parameter orders through lists of their own.
            AddCommandMapping(ControlType.ContactClosureInterface, AssignmentCommandType.GoToLockState, commandParameters);
            AddCommandMapping(ControlType.HWIContactClosureInput, AssignmentCommandType.GoToLockState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.LevelOptions };
            AddCommandMapping(ControlType.ContactClosureInterface, AssignmentCommandType.GotoLevelWithOptions, commandParameters);
            AddCommandMapping(ControlType.HWIContactClosureInput, AssignmentCommandType.GotoLevelWithOptions, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Delay };
            // DaylightingGroup takes Level first and then Delay, the reverse of most level
            // commands in this method.
            AddCommandMapping(ControlType.DaylightingGroup, AssignmentCommandType.SetDaylightingTSP, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VariableState, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.Variable, AssignmentCommandType.GoToVariableState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.DaliEmergencyTestType };
            // The DALI emergency test takes only the test type, with no Delay.
            AddCommandMapping(ControlType.DaliEmergencyTestGroup, AssignmentCommandType.StartDaliEmergencyTest, commandParameters);

            // DMX colour
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.ColorLevel };
            // DMX1ChannelIntegration and DMX3ChannelLighting use the same command and parameter order. Each is given a
            // separately built list.
            AddCommandMapping(ControlType.DMX1ChannelIntegration, AssignmentCommandType.GoToDMXColorLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.ColorLevel };
            AddCommandMapping(ControlType.DMX3ChannelLighting, AssignmentCommandType.GoToDMXColorLevel, commandParameters);

            // HVAC
            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.CoolSetPointLevel, AssignmentCommandParameterType.HeatSetPointLevel, AssignmentCommandParameterType.HvacScheduleState,
                AssignmentCommandParameterType.AdjustSetPoints, AssignmentCommandParameterType.HvacOperatingMode, AssignmentCommandParameterType.HvacFanSpeed
            };
            // UpdateHVACData and HVACGoToSystemMode both carry the cool and heat set-point levels,
            // in opposite orders. AdjustHvacZoneDeltas uses positive and negative delta values and
            // a target set point in their place.
            AddCommandMapping(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.UpdateHVACData, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.PositiveDeltaValue, AssignmentCommandParameterType.NegativeDeltaValue, AssignmentCommandParameterType.HvacScheduleState,
                AssignmentCommandParameterType.AdjustDeltaValues, AssignmentCommandParameterType.HvacOperatingMode, AssignmentCommandParameterType.HvacFanSpeed,
                AssignmentCommandParameterType.AdjustTarget, AssignmentCommandParameterType.TargetSetPoint
            };
            // Eight parameters here. HvacScheduleState, HvacOperatingMode and HvacFanSpeed are
            // shared with UpdateHVACData, and the rest are specific to delta adjustment.
            AddCommandMapping(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.AdjustHvacZoneDeltas, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.HVACSystemMode, AssignmentCommandParameterType.HeatSetPointLevel,
                AssignmentCommandParameterType.CoolSetPointLevel, AssignmentCommandParameterType.GreenOffset
            };
            AddCommandMapping(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.HVACGoToSystemMode, commandParameters);

            // Venetian blind
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.ShadeLevel, AssignmentCommandParameterType.BlindsTilt, AssignmentCommandParameterType.Delay };
            // The single VenetianBlind gets the tilt level, a security variant and the open, close
            // and stop commands. It has no GotoScene, which the blind groups receive in the loop
            // above.
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.GoToShadeLevelWithTilt, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.SecurityBlindLevel, AssignmentCommandParameterType.BlindsTilt, AssignmentCommandParameterType.Delay };
            // The security variant swaps ShadeLevel for SecurityBlindLevel, keeps BlindsTilt and
            // Delay, and puts SecurityOptions first.
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.GoToSecurityShadeLevelWithTilt, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.OpenVenetianBlind, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.CloseVenetianBlind, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>();
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.Stop, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.StopAfterOpen, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.VenetianBlindAffectedProperties };
            AddCommandMapping(ControlType.VenetianBlind, AssignmentCommandType.StopAfterClose, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.IntegrationCommand, AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.ThirdPartyDevice, AssignmentCommandType.GoToIntegrationCommand, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            // Door reuses the generic Open and Close commands that ShadeGroupState also uses, but here
            // each takes Delay, whereas the ShadeGroupState lists are empty.
            AddCommandMapping(ControlType.Door, AssignmentCommandType.Open, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay };
            AddCommandMapping(ControlType.Door, AssignmentCommandType.Close, commandParameters);

            //Light
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level };
            // WhiteTune receives the same six commands as Dimmed, with identical parameter lists
            // in the same order.
            AddCommandMapping(ControlType.WhiteTune, AssignmentCommandType.GotoLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.LevelOptions };
            AddCommandMapping(ControlType.WhiteTune, AssignmentCommandType.GotoLevelWithOptions, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.SecurityLevel };
            AddCommandMapping(ControlType.WhiteTune, AssignmentCommandType.GoToSecurityLevel, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.FlashRate, AssignmentCommandParameterType.MaxLevel, AssignmentCommandParameterType.MinLevel };
            AddCommandMapping(ControlType.WhiteTune, AssignmentCommandType.Flash, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.SecurityOptions, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityFlashLevel, AssignmentCommandParameterType.FlashRate };
            AddCommandMapping(ControlType.WhiteTune, AssignmentCommandType.GoToSecurityFlash, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.TrimLevelPercentage, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade };
            AddCommandMapping(ControlType.WhiteTune, AssignmentCommandType.GoToGreenTrim, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.Level };
            // TemperatureSensors has one command taking only Level.
            AddCommandMapping(ControlType.TemperatureSensors, AssignmentCommandType.TemperatureSensors, commandParameters);

            // Colour and white tuning
            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay,
                AssignmentCommandParameterType.CIE1931X, AssignmentCommandParameterType.CIE1931Y, AssignmentCommandParameterType.Vibrancy,
                AssignmentCommandParameterType.WarmDimCurveId, AssignmentCommandParameterType.ColorSwatchTemplateID, AssignmentCommandParameterType.AutoVibrancy,
                AssignmentCommandParameterType.CCT
            };
            // Oblania's GoToLoadState carries ten parameters, including both CIE 1931
            // coordinates, Vibrancy, AutoVibrancy and WarmDimCurveId. It is the largest of the
            // four load-state lists.
            AddCommandMapping(ControlType.Oblania, AssignmentCommandType.GoToLoadState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay,
                AssignmentCommandParameterType.ColorSwatchTemplateID, AssignmentCommandParameterType.CCT
            };
            // DALICCTOnly takes five parameters: level, timing, swatch template and CCT, with no
            // chromaticity or vibrancy.
            AddCommandMapping(ControlType.DALICCTOnly, AssignmentCommandType.GoToLoadState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay,
                AssignmentCommandParameterType.ColorSwatchTemplateID, AssignmentCommandParameterType.CCT, AssignmentCommandParameterType.WarmDimCurveId
            };
            // WhiteTuneSmartLamp takes the DALICCTOnly set plus WarmDimCurveId, six in all.
            AddCommandMapping(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToLoadState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay,
                AssignmentCommandParameterType.ColorSwatchTemplateID, AssignmentCommandParameterType.CCT, AssignmentCommandParameterType.CIE1931X,
                AssignmentCommandParameterType.CIE1931Y, AssignmentCommandParameterType.WarmDimCurveId
            };
            // ColorSmartLamp takes eight. It adds both CIE 1931 coordinates and WarmDimCurveId to
            // the DALICCTOnly set but has no Vibrancy or AutoVibrancy.
            AddCommandMapping(ControlType.ColorSmartLamp, AssignmentCommandType.GoToLoadState, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay,
                AssignmentCommandParameterType.NaturalShowObjectId
            };
            // All four colour-tunable types get GoToNaturalShow with one shared list instance:
            // Level, Fade, Delay and NaturalShowObjectId.
            foreach (ControlType naturalShowType in new[] { ControlType.Oblania, ControlType.WhiteTuneSmartLamp, ControlType.DALICCTOnly, ControlType.ColorSmartLamp })
            {
                AddCommandMapping(naturalShowType, AssignmentCommandType.GoToNaturalShow, commandParameters);
            }

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.TrimLevelPercentage, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade };
            AddCommandMapping(ControlType.Oblania, AssignmentCommandType.GoToGreenTrim, commandParameters);

            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.TrimLevelPercentage, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade };
            // These three types receive GoToGreenTrim parameters through one shared list, by the
            // parameter step alone. Oblania went through the full helper on the line above.
            AddCommandParametersToCommandType(ControlType.DALICCTOnly, AssignmentCommandType.GoToGreenTrim, commandParameters);
            AddCommandParametersToCommandType(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToGreenTrim, commandParameters);
            AddCommandParametersToCommandType(ControlType.ColorSmartLamp, AssignmentCommandType.GoToGreenTrim, commandParameters);
            // Of the three types just registered, only DALICCTOnly has display values computed
            // and stored for GoToGreenTrim.
            displayValues = AddPossibleDisplayParametersToControlTypeCommandType(ControlType.DALICCTOnly, AssignmentCommandType.GoToGreenTrim);
            AddListOfDisplayValuesToControlCommandDictionary(displayValues, ControlType.DALICCTOnly, AssignmentCommandType.GoToGreenTrim);

            commandParameters = new List<AssignmentCommandParameterType>
            {
                AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay,
                AssignmentCommandParameterType.Vibrancy, AssignmentCommandParameterType.KaleidoDisplayID
            };
            // Only Oblania receives ActivateKaleidoDisplay. Its list pairs Vibrancy with
            // KaleidoDisplayID.
            AddCommandMapping(ControlType.Oblania, AssignmentCommandType.ActivateKaleidoDisplay, commandParameters);

            //NaturalLightOptimizer.
            commandParameters = new List<AssignmentCommandParameterType> { AssignmentCommandParameterType.NaturalLightOptimizerEnabledState };
            // The optimiser has a single command whose only parameter is the enabled state, with
            // no Delay.
            AddCommandMapping(ControlType.NaturalLightOptimizer, AssignmentCommandType.SetNaturalLightOptimizerEnabledState, commandParameters);

            // Runs after every control-type mapping, so it is the last step of the load.
            AddDisplayParametersToRentableSpace();
        }
    }
}
