/*
 * Decides which assignment command types a designer may pick for a given control type and command
 * group, and gathers the default display parameter objects for a control type. The private builder
 * walks a two-level switch, first on the control type and then on the command group. It appends
 * command types to a new list in a fixed order and throws BelridorInvalidArgumentException for any
 * pairing it does not list. Some branches read the product type from
 * GulliverConfiguration.Instance at call time, so the same pair can give different lists in
 * different editions. The two public static overloads read the shared Instance: one joins the
 * display parameters of every command group keyed under a control type, the other joins those for
 * each item that GetAssignmentCommandTypeList returns for one control type and group.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using  Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public partial class ControlTypeCommandTypeParameterTypeReference
    {
        /// <summary>
        /// Returns the command types allowed for one control type and one command group. The order
        /// of the Add calls is the order of the result, which matters to anything that shows or
        /// indexes the list. Most branches put Unaffected first, PartitionWall puts it second, and
        /// several groups leave it out entirely. Every pairing not named below ends in
        /// BelridorInvalidArgumentException carrying the irresolvable-parameter key plus the group
        /// and control type, and every accepted pairing adds at least one item, so this method
        /// never returns an empty list.
        /// </summary>
        private List<AssignmentCommandType> AddAssignmentCommandTypesToCommandGroup(ControlType controlType, AssignmentCommandGroup assignmentCommandGroup)
        {
            // Built new on every call and returned as is; nothing here caches it, so the edition
            // checks below are evaluated again each time.
            var transitionValues = new List<AssignmentCommandType>();
            // The outer switch selects the control type; each case either adds items or throws,
            // then breaks to the single return at the end. Control types that share case labels,
            // such as WhiteTune and Dimmed, get identical lists.
            switch (controlType)
            {
                // AreaState accepts seven command groups, each pairing Unaffected with one
                // or more setters. Example: AreaScene yields four items, Unaffected, GotoScene,
                // SetDaylightingState and SetActiveSlider, in that order.
                case ControlType.AreaState:
                    switch (assignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.AreaScene:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.GotoScene);
                            transitionValues.Add(AssignmentCommandType.SetDaylightingState);
                            transitionValues.Add(AssignmentCommandType.SetActiveSlider);
                            break;
                        case AssignmentCommandGroup.AreaLockState:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.GoToDeviceLockState);
                            break;
                        // HyperionState and HyperionMode each give Unaffected plus one setter, two
                        // items in all.
                        case AssignmentCommandGroup.HyperionState:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetHyperionState);
                            break;
                        case AssignmentCommandGroup.HyperionMode:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetHyperionMode);
                            break;
                        // Here OccupancyState always includes Unaffected; under OccupancyGroup it depends on
                        // the edition.
                        case AssignmentCommandGroup.OccupancyState:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetAfterHoursState);
                            break;
                        // OccupiedLevel and UnoccupiedLevel each offer a plain setter and an
                        // AndEvaluate variant after Unaffected, giving three items; the OccupancyGroup case
                        // below repeats both groups with the same lists.
                        case AssignmentCommandGroup.OccupiedLevel:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetOccupiedLevel);
                            transitionValues.Add(AssignmentCommandType.SetOccupiedLevelAndEvaluate);
                            break;
                        case AssignmentCommandGroup.UnoccupiedLevel:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetUnOccupiedLevel);
                            transitionValues.Add(AssignmentCommandType.SetUnoccupiedLevelAndEvaluate);
                            break;

                        // Any other group for this control type is rejected, including groups that
                        // other control types accept, rather than giving back an empty list.
                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;
                // Both dimmed-load kinds share one table, so a caller cannot tell from the result
                // which of the two was passed.
                case ControlType.WhiteTune:
                case ControlType.Dimmed:

                    switch (assignmentCommandGroup)
                    {
                        // DimmedLevel gives five items, or six when the edition check below
                        // passes; GoToSecurityFlash is appended last, so the first five positions
                        // are the same in every edition.
                        case AssignmentCommandGroup.DimmedLevel:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.GotoLevel);
                            transitionValues.Add(AssignmentCommandType.GoToSecurityLevel);
                            transitionValues.Add(AssignmentCommandType.Flash);
                            transitionValues.Add(AssignmentCommandType.GotoLevelWithOptions);

                            // Read from the global configuration on each call, so a change of
                            // product type changes this list without resetting any other state.
                            // Example: where the check returns false the list is Unaffected,
                            // GotoLevel, GoToSecurityLevel, Flash, GotoLevelWithOptions.
                            if (GulliverConfiguration.Instance.ProductType.CanAddCommandTypeListForDimmerSecurityFlashOptions())
                            {
                                transitionValues.Add(AssignmentCommandType.GoToSecurityFlash);
                            }

                            break;
                        // GreenTrimGroup offers only GoToGreenTrim, with no Unaffected entry,
                        // unlike DimmedLevel.
                        case AssignmentCommandGroup.GreenTrimGroup:
                            transitionValues.Add(AssignmentCommandType.GoToGreenTrim);

                            break;
                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;
                // ReceptacleSwitch never looks at assignmentCommandGroup: any group value gives
                // Unaffected and GotoSwitchedLevel, so this is the only control type here whose
                // call cannot throw.
                case ControlType.ReceptacleSwitch:
                    transitionValues.Add(AssignmentCommandType.Unaffected);
                    transitionValues.Add(AssignmentCommandType.GotoSwitchedLevel);
                    break;
                // Switched accepts only SwitchedLevel and then offers six items, mixing the
                // switched security variants with Flash and GotoLevelWithOptions, which dimmed
                // loads also use.
                case ControlType.Switched:
                    if (assignmentCommandGroup == AssignmentCommandGroup.SwitchedLevel)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GotoSwitchedLevel);
                        transitionValues.Add(AssignmentCommandType.Flash);
                        transitionValues.Add(AssignmentCommandType.GoToSecuritySwitchedFlash);
                        transitionValues.Add(AssignmentCommandType.GoToSecuritySwitchedLevel);
                        transitionValues.Add(AssignmentCommandType.GotoLevelWithOptions);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;
                // ShadeGroupState accepts only ShadeGroupPreset. The six scene, level and stop items
                // are fixed; Open and Close come after them unless the edition check below leaves
                // them out.
                case ControlType.ShadeGroupState:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ShadeGroupPreset)
                    {

                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GotoScene);
                        transitionValues.Add(AssignmentCommandType.GoToShadeLevel);
                        transitionValues.Add(AssignmentCommandType.Stop);
                        transitionValues.Add(AssignmentCommandType.StopAfterOpen);
                        transitionValues.Add(AssignmentCommandType.StopAfterClose);
                        // Compares the configured product type with one enum value directly rather
                        // than through a capability method: under
                        // HomeworksQSProcessorOnlyConfiguration the list ends at StopAfterClose
                        // with six items, and in every other edition it has eight.
                        if (GulliverConfiguration.Instance.ProductType !=
                            ProductType.HomeworksQSProcessorOnlyConfiguration)
                        {
                            transitionValues.Add(AssignmentCommandType.Open);
                            transitionValues.Add(AssignmentCommandType.Close);
                        }
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // TiltOnlyShadeGroupState shares the ShadeGroupPreset group with ShadeGroupState but offers only
                // GoToShadeLevel, with no Unaffected entry and no edition check.
                case ControlType.TiltOnlyShadeGroupState:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ShadeGroupPreset)
                    {
                        transitionValues.Add(AssignmentCommandType.GoToShadeLevel);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;
                // Door has exactly two items, Open then Close, and no Unaffected choice.
                case ControlType.Door:
                    if (assignmentCommandGroup == AssignmentCommandGroup.Door)
                    {
                        transitionValues.Add(AssignmentCommandType.Open);
                        transitionValues.Add(AssignmentCommandType.Close);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;


                // Both in-group venetian kinds share this list of eight; tilt is set through
                // GoToShadeLevelWithTilt, placed last. Unlike ShadeGroupState, no part of this list
                // depends on the edition.
                case ControlType.VenetianShadeGroupState:
                case ControlType.SoftSheerShadeGroupState:
                    if (assignmentCommandGroup == AssignmentCommandGroup.VenetianShadeGroupPreset)
                    {

                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GotoScene);
                        transitionValues.Add(AssignmentCommandType.Stop);
                        transitionValues.Add(AssignmentCommandType.StopAfterOpen);
                        transitionValues.Add(AssignmentCommandType.StopAfterClose);
                        transitionValues.Add(AssignmentCommandType.OpenVenetianBlind);
                        transitionValues.Add(AssignmentCommandType.CloseVenetianBlind);
                        transitionValues.Add(AssignmentCommandType.GoToShadeLevelWithTilt);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // Three in-group shade kinds share the QSShadeLevel list of eight, which always
                // includes Open and Close and adds GoToSecurityShadeLevel, unlike ShadeGroupState.
                case ControlType.QSShade:
                case ControlType.Qed:
                case ControlType.SawDust:
                    if (assignmentCommandGroup == AssignmentCommandGroup.QSShadeLevel)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToShadeLevel);
                        transitionValues.Add(AssignmentCommandType.GoToSecurityShadeLevel);
                        transitionValues.Add(AssignmentCommandType.Stop);
                        transitionValues.Add(AssignmentCommandType.StopAfterOpen);
                        transitionValues.Add(AssignmentCommandType.StopAfterClose);
                        transitionValues.Add(AssignmentCommandType.Open);
                        transitionValues.Add(AssignmentCommandType.Close);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;
                // OpenCloseStop lists StopAfterClose before StopAfterOpen, the reverse of the shade
                // lists above, so code that relies on positions cannot assume one order across
                // control types.
                case ControlType.OpenCloseStop:
                    if (assignmentCommandGroup == AssignmentCommandGroup.MotorLimit)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.OpenMotor);
                        transitionValues.Add(AssignmentCommandType.CloseMotor);
                        transitionValues.Add(AssignmentCommandType.Stop);
                        transitionValues.Add(AssignmentCommandType.StopAfterClose);
                        transitionValues.Add(AssignmentCommandType.StopAfterOpen);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // Each HVAC part accepts only its own group: the fan kind takes FanSpeed and the
                // exhaust kind takes FanExhaust, and each yields Unaffected plus one go-to
                // command.
                case ControlType.FanSpeed:
                    if (assignmentCommandGroup == AssignmentCommandGroup.FanSpeed)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GotoSpeed);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                case ControlType.FanExhaust:
                    if (assignmentCommandGroup == AssignmentCommandGroup.FanExhaust)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GotoExhaust);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // Maintained and pulsed contact closure outputs are separate control types with
                // separate groups, so passing the maintained group for a pulsed output throws.
                case ControlType.ContactClosureMaintained:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ContactClosureMaintainedLevel)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToMaintainedClosureLevel);

                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;
                case ControlType.ContactClosurePulsed:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ContactClosurePulsedLevel)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.Pulse);

                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;
                // The only list here where Unaffected is not first: GoToWallState is at index 0
                // and Unaffected at index 1.
                case ControlType.PartitionWall:
                    if (assignmentCommandGroup == AssignmentCommandGroup.WallState)
                    {
                        transitionValues.Add(AssignmentCommandType.GoToWallState);
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;
                // TimeClockState has two groups: TimeClockMode yields only SetTimeClockMode, while
                // TimeClockState also offers Unaffected.
                case ControlType.TimeClockState:
                    switch (assignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.TimeClockState:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetTimeClockState);
                            break;
                        case AssignmentCommandGroup.TimeClockMode:
                            transitionValues.Add(AssignmentCommandType.SetTimeClockMode);
                            break;
                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // The group and its one command share the name TemperatureSensors but come from
                // different enums.
                case ControlType.TemperatureSensors:
                    if (assignmentCommandGroup == AssignmentCommandGroup.TemperatureSensors)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.TemperatureSensors);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;



                // OccupancyGroup accepts three occupancy groups. OccupiedLevel and UnoccupiedLevel match the
                // AreaState lists, while OccupancyState depends on the edition.
                case ControlType.OccupancyGroup:
                    switch (assignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.OccupancyState:
                            // Unaffected is offered for occupancy only where the edition allows
                            // it. Example: if the check returns false the list is just
                            // SetAfterHoursState, one item; if it returns true it is Unaffected
                            // then SetAfterHoursState.
                            if (GulliverConfiguration.Instance.ProductType.UnaffectedSceneSupportedForOccupancy())
                            {
                                transitionValues.Add(AssignmentCommandType.Unaffected);
                            }

                            transitionValues.Add(AssignmentCommandType.SetAfterHoursState);
                            break;
                        case AssignmentCommandGroup.OccupiedLevel:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetOccupiedLevel);
                            transitionValues.Add(AssignmentCommandType.SetOccupiedLevelAndEvaluate);
                            break;
                        case AssignmentCommandGroup.UnoccupiedLevel:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetUnOccupiedLevel);
                            transitionValues.Add(AssignmentCommandType.SetUnoccupiedLevelAndEvaluate);
                            break;

                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;
                // Hyperion takes only the two Hyperion groups and returns the same two-item
                // lists that AreaState gives for them.
                case ControlType.Hyperion:
                    switch (assignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.HyperionState:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetHyperionState);
                            break;
                        case AssignmentCommandGroup.HyperionMode:
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.SetHyperionMode);
                            break;

                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;
                // DaylightingGroup accepts only DaylightingTSP and gives Unaffected and
                // SetDaylightingTSP.
                case ControlType.DaylightingGroup:
                    if (assignmentCommandGroup == AssignmentCommandGroup.DaylightingTSP)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.SetDaylightingTSP);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;
                // Automatic sequences offer seven items, including stop, pause and continue, after
                // Unaffected.
                case ControlType.AutomaticSequence:
                    if (assignmentCommandGroup == AssignmentCommandGroup.AutomaticSequence)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToSequenceStep);
                        transitionValues.Add(AssignmentCommandType.SequenceStop);
                        transitionValues.Add(AssignmentCommandType.SequencePause);
                        transitionValues.Add(AssignmentCommandType.SequenceStartNext);
                        transitionValues.Add(AssignmentCommandType.SequenceContinue);
                        transitionValues.Add(AssignmentCommandType.SequencePrevious);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;

                // ManualSequence has no stop, pause or continue, only stepping: Unaffected,
                // GoToSequenceStep, SequenceStartNext and SequencePrevious.
                case ControlType.ManualSequence:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ManualSequence)

                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToSequenceStep);
                        transitionValues.Add(AssignmentCommandType.SequenceStartNext);
                        transitionValues.Add(AssignmentCommandType.SequencePrevious);



                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);

                    }
                    break;

                // QSGrafikEye accepts only QSGrafikEyeLockState, but what it offers depends on
                // the edition check inside.
                case ControlType.QSGrafikEye:

                    if (assignmentCommandGroup == AssignmentCommandGroup.QSGrafikEyeLockState)
                    {
                        // When IsQuantumResiOrRadioRa3 returns true the lock-state group yields
                        // one item, GotoLevelWithOptions, with neither Unaffected nor
                        // GoToLockState; otherwise it yields those two. The same split repeats
                        // below for the in-zone contact closure kinds and the keypad lock-state
                        // group.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            transitionValues.Add(AssignmentCommandType.GotoLevelWithOptions);
                        }
                        else
                        {
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.GoToLockState);
                        }
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // ContactClosureInterface and HWIContactClosureInput share the interface lock-state group
                // and the same edition split as QSGrafikEye.
                case ControlType.ContactClosureInterface:
                case ControlType.HWIContactClosureInput:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ContactClosureInterfaceLockState)
                    {
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            transitionValues.Add(AssignmentCommandType.GotoLevelWithOptions);
                        }
                        else
                        {
                            transitionValues.Add(AssignmentCommandType.Unaffected);
                            transitionValues.Add(AssignmentCommandType.GoToLockState);
                        }
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // Eight keypad kinds share one table of three groups; the two intensity groups
                // each give a single setter and no Unaffected entry.
                case ControlType.KeyPad:
                case ControlType.Dimmer:
                case ControlType.Switch:
                case ControlType.VCRX:
                case ControlType.DKP:
                case ControlType.QSSlider:
                case ControlType.GrafikTSlider:
                case ControlType.AlisseKeypad:
                    switch (assignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.BacklightIntensity:
                            transitionValues.Add(AssignmentCommandType.SetBacklightIntensity);
                            break;
                        case AssignmentCommandGroup.StatusIntensity:
                            transitionValues.Add(AssignmentCommandType.SetStatusIntensity);
                            break;

                        // Same edition split as QSGrafikEye: one item when
                        // IsQuantumResiOrRadioRa3 is true, two otherwise.
                        case AssignmentCommandGroup.KeyPadLockState:

                            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                            {
                                transitionValues.Add(AssignmentCommandType.GotoLevelWithOptions);
                            }
                            else
                            {
                                transitionValues.Add(AssignmentCommandType.Unaffected);
                                transitionValues.Add(AssignmentCommandType.GoToLockState);
                            }
                            break;
                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                // Variable accepts only its own group and gives Unaffected and GoToVariableState.
                case ControlType.Variable:
                    if (assignmentCommandGroup == AssignmentCommandGroup.Variable)
                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToVariableState);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;
                // DaliEmergencyTestGroup accepts only the emergency test group, and StartDaliEmergencyTest is the
                // only choice.
                case ControlType.DaliEmergencyTestGroup:
                    if (assignmentCommandGroup == AssignmentCommandGroup.DaliEmergencyTestGroup)
                    {
                        transitionValues.Add(AssignmentCommandType.StartDaliEmergencyTest);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;

                // DMX3ChannelLighting and DMX1ChannelIntegration use different groups but return the
                // same two items, Unaffected and GoToDMXColorLevel.
                case ControlType.DMX3ChannelLighting:
                    if (assignmentCommandGroup == AssignmentCommandGroup.DMX3ChannelLighting)

                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToDMXColorLevel);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;

                case ControlType.DMX1ChannelIntegration:
                    if (assignmentCommandGroup == AssignmentCommandGroup.DMX1ChannelIntegration)

                    {
                        transitionValues.Add(AssignmentCommandType.Unaffected);
                        transitionValues.Add(AssignmentCommandType.GoToDMXColorLevel);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;
                // HeatingVentilationAirConditioning offers three commands and no Unaffected entry, so this list has no
                // choice that leaves the group unaffected.
                case ControlType.HeatingVentilationAirConditioning:
                    if (assignmentCommandGroup == AssignmentCommandGroup.HVACData)

                    {
                        transitionValues.Add(AssignmentCommandType.UpdateHVACData);
                        transitionValues.Add(AssignmentCommandType.HVACGoToSystemMode);
                        transitionValues.Add(AssignmentCommandType.AdjustHvacZoneDeltas);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;
                // A standalone VenetianBlind, unlike the in-group venetian kinds, has no
                // Unaffected or GotoScene entry and adds a security tilt level;
                // GoToShadeLevelWithTilt comes first here.
                case ControlType.VenetianBlind:
                    if (assignmentCommandGroup == AssignmentCommandGroup.VenetianBlind)
                    {
                        transitionValues.Add(AssignmentCommandType.GoToShadeLevelWithTilt);
                        transitionValues.Add(AssignmentCommandType.GoToSecurityShadeLevelWithTilt);
                        transitionValues.Add(AssignmentCommandType.OpenVenetianBlind);
                        transitionValues.Add(AssignmentCommandType.CloseVenetianBlind);
                        transitionValues.Add(AssignmentCommandType.Stop);
                        transitionValues.Add(AssignmentCommandType.StopAfterOpen);
                        transitionValues.Add(AssignmentCommandType.StopAfterClose);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;


                // ThirdPartyDevice accepts only ControlThirdParty, with GoToIntegrationCommand as
                // the single item.
                case ControlType.ThirdPartyDevice:
                    if (assignmentCommandGroup == AssignmentCommandGroup.ControlThirdParty)
                    {
                        transitionValues.Add(AssignmentCommandType.GoToIntegrationCommand);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;
                // Oblania has two groups; the braces around the case bodies only scope
                // statements and do not change the flow.
                case ControlType.Oblania:
                    {
                        switch (assignmentCommandGroup)
                        {
                            case AssignmentCommandGroup.GreenTrimGroup:
                                {
                                    transitionValues.Add(AssignmentCommandType.GoToGreenTrim);
                                    break;
                                }
                            // LoadState offers three items, the last being ActivateKaleidoDisplay,
                            // which the kinds in the next case do not get.
                            case AssignmentCommandGroup.LoadState:
                                {
                                    transitionValues.Add(AssignmentCommandType.GoToLoadState);
                                    transitionValues.Add(AssignmentCommandType.GoToNaturalShow);
                                    transitionValues.Add(AssignmentCommandType.ActivateKaleidoDisplay);
                                    break;
                                }
                            default:
                                throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                        }
                        break;
                    }

                // These three kinds use CCTOnly instead of LoadState and get only GoToLoadState
                // and GoToNaturalShow; GreenTrimGroup matches Oblania.
                case ControlType.DALICCTOnly:
                case ControlType.WhiteTuneSmartLamp:
                case ControlType.ColorSmartLamp:
                    switch (assignmentCommandGroup)
                    {
                        case AssignmentCommandGroup.GreenTrimGroup:
                            {
                                transitionValues.Add(AssignmentCommandType.GoToGreenTrim);
                                break;
                            }
                        case AssignmentCommandGroup.CCTOnly:
                            {
                                transitionValues.Add(AssignmentCommandType.GoToLoadState);
                                transitionValues.Add(AssignmentCommandType.GoToNaturalShow);
                                break;
                            }
                        default:
                            throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }
                    break;

                
                // NaturalLightOptimizer accepts only its own group and gives a single
                // enabled-state setter.
                case ControlType.NaturalLightOptimizer:
                    if (assignmentCommandGroup == AssignmentCommandGroup.NaturalLightOptimizer)

                    {
                        transitionValues.Add(AssignmentCommandType.SetNaturalLightOptimizerEnabledState);
                    }
                    else
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                    }

                    break;

                 // RentableSpace uses a group and a command that share the name
                 // UpdateRentableSpaceProperties, and that command is the single item returned.
                 case ControlType.RentableSpace:
                     if (assignmentCommandGroup == AssignmentCommandGroup.UpdateRentableSpaceProperties)
                     {
                         transitionValues.Add(AssignmentCommandType.UpdateRentableSpaceProperties);
                     }
                     else
                     {
                         throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
                     }

                    break;
   
                // Any control type without a case throws with the same key and arguments as the
                // inner rejections, whatever group was passed.
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Reference_Irresolvable_Parameter, assignmentCommandGroup, controlType);
            }

            // Reached only after a branch has added at least one item, because every rejecting
            // path throws before this point.
            return transitionValues;
        }
        /// <summary>
        /// Joins the default display parameters of every command group registered for a control
        /// type. The order follows the enumeration of the reference map's keys, and entries are
        /// appended as they are with no de-duplication, so a parameter stored under two groups
        /// appears twice.
        /// </summary>
        public static List<ParameterValueDisplayObject> GetDefaultListOfParameters(ControlType controlType)
        {
            // Starts empty, so a control type whose map entry holds no groups, or only groups with
            // empty parameter lists, yields an empty list rather than an error.
            var parameterValues = new List<ParameterValueDisplayObject>();
            // Walks the keys of ControlCommandParameterReferenceMap for this control type but
            // reads values from ControlCommandDisplayParameterValues. Each key found in the first
            // map must therefore also be present in the second, and the code makes no check before
            // indexing either one.
            foreach (var commandGroup in Instance.ControlCommandParameterReferenceMap[controlType].Keys)
            {
                // Appends all of one group's parameters before moving to the next group. Example:
                // groups holding two and three parameters give five entries, those of the first
                // group first.
                parameterValues.AddRange(Instance.ControlCommandDisplayParameterValues[controlType][commandGroup]);
            }
            return parameterValues;
        }

        /// <summary>
        /// Narrows the result to one command group. For each item that GetAssignmentCommandTypeList
        /// yields for this control type and group, the matching display parameters are appended in
        /// the order those items come.
        /// </summary>
        public static List<ParameterValueDisplayObject> GetDefaultListOfParameters(ControlType controlType, AssignmentCommandGroup assignmentCommandGroup)
        {
            var parameterValues = new List<ParameterValueDisplayObject>();
            // The loop items come from GetAssignmentCommandTypeList, not from the reference map,
            // and each is used as the inner key into ControlCommandDisplayParameterValues; no
            // check for that key is made before the lookup.
            foreach (var commandGroup in Instance.GetAssignmentCommandTypeList(controlType, assignmentCommandGroup))
            {
                // Each item's parameters are appended in full, so an item listed twice by
                // GetAssignmentCommandTypeList contributes its parameters twice.
                parameterValues.AddRange(Instance.ControlCommandDisplayParameterValues[controlType][commandGroup]);
            }
            // A new list on each call, so callers can add or remove entries without changing the
            // stored per-group lists.
            return parameterValues;
        }
    }
}
