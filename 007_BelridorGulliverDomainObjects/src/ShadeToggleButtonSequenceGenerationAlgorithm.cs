/*
 * Builds and removes the open/stop/close/stop sequences behind shade toggle buttons, only for
 * products that pass the IsQuantumOrMyRoomOrHWQSOrRadioRa3 check. CreateSequenceForShadeToggle
 * first clears old sequences through DeleteSequenceForShadeToggle. Then, for every shade-button
 * programming model whose preset has assignments, it adds a four-step sequence to the first
 * domain, fills each step with one command per original assignment, and points the button's preset
 * at the sequence with a RunSequenceToAssignments assignment. DeleteSequenceForShadeToggle finds
 * that assignment, deletes it and the sequence, and clears NeedsTransfer on everything involved;
 * after extraction it also copies the open step back onto the button.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
///     This algorithm is used to programmatically generate a Sequence based on a presetAssignment and using that now
///     generated sequence create a hyper toggle.
///     Each toggle step is a subset or complete commands from the original preset assignment.
/// </summary>
internal static class ShadeToggleButtonSequenceGenerationAlgorithm
{
    /// <summary>
    /// Matches the four steps, indexed 0 to 3, that CopyPresetAssignmentsToAllSequenceStep reads
    /// from an OpenStopCloseStop sequence.
    /// </summary>
    private const int SequenceStepCount = 4;

    /// <summary>
    ///     Creates the sequence for shade toggle.
    /// </summary>
    public static void CreateSequenceForShadeToggle()
    {
        // Other product types get no generated sequences; the method returns without touching the
        // cache or the project.
        if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
        {
            return;
        }

        // Loads every SingleActionProgrammingModel into the cache, since the query below reads
        // only what Cache.GetCache() already holds.
        CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SingleActionProgrammingModel);

        // Sequences from an earlier run are removed first, so calling this twice leaves one
        // sequence per button rather than two. The button's own assignments survive that delete,
        // so the filter below still matches the same buttons.
        DeleteSequenceForShadeToggle(false);

        // The query is lazy and runs as the foreach enumerates it; buttons whose preset has no
        // assignments are skipped, since their steps would get no commands.
        IEnumerable<SingleActionProgrammingModel> sapmToConsider = Cache.GetCache()
            .GetAll(ObjectType.SingleActionProgrammingModel)
            .Cast<SingleActionProgrammingModel>().Where(programmingModel =>
                programmingModel.LightingControlType == LightingControlType.ShadeButton &&
                programmingModel.Preset.ObservablePresetAssignments.Count > 0);
        // Every generated sequence goes into the first domain of the fetched project.
        var project = Project.Fetch().ObservableDomains[0];

        foreach (SingleActionProgrammingModel singleActionProgrammingModel in sapmToConsider)
        {
            // List-changed events on the domain are held back only while the sequence is added;
            // they are on again before the steps are filled.
            project.SuppressListChangedEvent = true;
            var sequence =
                project.AddNewSequenceInternal(SequenceType.OpenStopCloseStop,
                    singleActionProgrammingModel.LedLogic) as Sequence;
            project.SuppressListChangedEvent = false;
            // Runs before the RunSequenceToAssignments assignment is added, so the steps are built
            // only from the button's original assignments and never from the link to the sequence
            // itself.
            CopyPresetAssignmentsToAllSequenceStep(singleActionProgrammingModel, sequence);
            singleActionProgrammingModel.Preset.SuppressListChangedEvent = true;
            // The button keeps its original assignments and gains one more that runs the sequence;
            // DeleteSequenceForShadeToggle later finds it as the first assignment whose object is
            // a Sequence.
            _ = singleActionProgrammingModel.Preset.AddNewPresetAssignmentInternal(
                (IAssignableObject)sequence,
                AssignmentCommandType.RunSequenceToAssignments);
            singleActionProgrammingModel.Preset.SuppressListChangedEvent = false;
        }
    }

    /// <summary>
    ///     Deletes the sequence for shade toggle.
    /// </summary>
    /// <param name="postExtraction"></param>
    public static void DeleteSequenceForShadeToggle(bool postExtraction)
    {
        // Same product check as creation, so nothing is removed on products that never got
        // sequences.
        if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
        {
            return;
        }

        // Same filter as creation; a button that has a generated sequence always matches, because
        // the sequence assignment itself counts toward the assignment count.
        IEnumerable<SingleActionProgrammingModel> sapmToConsider = Cache.GetCache()
            .GetAll(ObjectType.SingleActionProgrammingModel)
            .Cast<SingleActionProgrammingModel>().Where(programmingModel =>
                programmingModel.LightingControlType == LightingControlType.ShadeButton &&
                programmingModel.Preset.ObservablePresetAssignments.Count > 0);

        foreach (SingleActionProgrammingModel singleActionProgrammingModel in sapmToConsider)
        {
            // Only the first Sequence assignment is taken; a button without one is left untouched.
            PresetAssignment presetAssignment = singleActionProgrammingModel.Preset.ObservablePresetAssignments
                .FirstOrDefault(i => i.AssignableObject is Sequence);
            Preset preset = singleActionProgrammingModel.Preset;
            if (presetAssignment != null)
            {
                var sequence = presetAssignment.AssignableObject as Sequence;
                // Step presets and their child assignments are gathered while the sequence still
                // holds them, so their NeedsTransfer flags can be cleared after the sequence is
                // deleted.
                var allAssignableObject = new List<Preset>(sequence!.ChildSequenceSteps.Select(s => s.StepPreset)
                    .ToList());
                var allPresetAssignments = new List<PresetAssignment>(allAssignableObject
                    .SelectMany(stepPreset => stepPreset.GetChildPresetAssignments()).ToList());
                // Events on the assignment and its parent preset are suppressed around the delete,
                // and NeedsTransfer is cleared so the removed link is not left flagged.
                presetAssignment.BelridorParent.SuppressListChangedEvent = true;
                presetAssignment.SuppressListChangedEvent = true;
                presetAssignment.Delete(false);
                presetAssignment.NeedsTransfer = false;
                presetAssignment.SuppressListChangedEvent = false;
                presetAssignment.BelridorParent.SuppressListChangedEvent = false;
                // After extraction the button takes its LED logic from the first (open) step's LED
                // state, and the open step's assignments are copied into its preset; otherwise the
                // preset keeps only the assignments it had before creation.
                if (postExtraction)
                {
                    singleActionProgrammingModel.LedLogic =
                        singleActionProgrammingModel.LedLogic.GetLedLogicOfProgrammingModelFromSequenceStep(
                            sequence.ChildSequenceSteps[0].LedState);
                    CopyPresetAssignmentFromSequence(sequence, singleActionProgrammingModel);
                }

                // The parent's events stay suppressed from the sequence delete until all
                // NeedsTransfer flags below are cleared.
                sequence.BelridorParent.SuppressListChangedEvent = true;
                sequence.Delete(false);
                if (preset != null)
                {
                    preset.NeedsTransfer = false;
                }

                // Clearing NeedsTransfer on the button's preset, every step preset and every step
                // assignment leaves none of them flagged by the delete.
                allAssignableObject.ForEach(stepPreset => { stepPreset.NeedsTransfer = false; });
                allPresetAssignments.ForEach(stepPresetAssignment =>
                {
                    stepPresetAssignment.NeedsTransfer = false;
                });
                sequence.BelridorParent.SuppressListChangedEvent = false;
            }
        }
    }

    /// <summary>
    /// Fills the four steps of a newly created sequence with one command per step for each
    /// assignment on the button's preset. A button with three assignments, for example, ends with
    /// three assignments per step, twelve in all.
    /// </summary>
    private static void CopyPresetAssignmentsToAllSequenceStep(
        SingleActionProgrammingModel singleActionProgrammingModel,
        Sequence sequence)
    {
        foreach (SequenceStep sequenceStep in sequence.ObservableSequenceSteps)
        {
            // Step preset listeners are removed before the step presets are filled below.
            sequenceStep.RemoveStepPresetListner();
        }

        // Step order is fixed by OpenStopCloseStop: 0 open, 1 stop after open, 2 close, 3 stop
        // after close.
        Preset openPreset = sequence.ObservableSequenceSteps[0].StepPreset;
        Preset openStopPreset = sequence.ObservableSequenceSteps[1].StepPreset;
        Preset closePreset = sequence.ObservableSequenceSteps[2].StepPreset;
        Preset closeStopPreset = sequence.ObservableSequenceSteps[3].StepPreset;

        foreach (PresetAssignment presetAssignment in singleActionProgrammingModel.Preset
                     .ObservablePresetAssignments)
        {
            CreateOpenPresetAssignment(openPreset, presetAssignment);
            CreateStopAfterOpenPresetAssignment(openStopPreset, presetAssignment);
            CreateClosePresetAssignment(closePreset, presetAssignment);
            CreateStopAfterClosePresetAssignment(closeStopPreset, presetAssignment);
        }
    }

    /// <summary>
    /// Open step: GrafikEye raises with the CommandArg copied from the source assignment,
    /// HybridGrafikEye raises with CommandArg 1, Drape uses OpenAssignment, and any other control
    /// fades. First throws InvalidOperationException if a GrafikEye source has no CommandArg
    /// parameter.
    /// </summary>
    private static void CreateOpenPresetAssignment(Preset openPreset, PresetAssignment presetAssignment)
    {
        PresetAssignment openPresetAssignment = null;
        switch (presetAssignment.AssignableObject.ControlType)
        {
            case ControlType.GrafikEye:
                openPresetAssignment =
                    openPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveRaiseAssignment);
                openPresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg,
                    presetAssignment.ObservableAssignmentCommandParameters
                        .First(i => i.ParameterType == AssignmentCommandParameterType.CommandArg).ParameterValue);
                break;
            case ControlType.HybridGrafikEye:
                openPresetAssignment =
                    openPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveRaiseAssignment);
                openPresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg, 1);
                break;
            case ControlType.Drape:
                openPresetAssignment = openPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                    AssignmentCommandType.OpenAssignment);
                break;
            default:
                openPresetAssignment = openPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                    AssignmentCommandType.FadeAssignment);
                break;
        }

        // Every generated command, in all four steps, gets a Time of 0.
        openPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Time, 0, true);
    }

    /// <summary>
    /// Stop after open: every control type gets MoveRaiseToHiliteAssignment; only GrafikEye (copied
    /// CommandArg) and HybridGrafikEye (CommandArg 1) also set a CommandArg.
    /// </summary>
    private static void CreateStopAfterOpenPresetAssignment(Preset openStopPreset, PresetAssignment presetAssignment)
    {
        PresetAssignment openStopPresetAssignment;
        switch (presetAssignment.AssignableObject.ControlType)
        {
            case ControlType.GrafikEye:
                openStopPresetAssignment =
                    openStopPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveRaiseToHiliteAssignment);
                openStopPresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg,
                    presetAssignment.ObservableAssignmentCommandParameters
                        .First(i => i.ParameterType == AssignmentCommandParameterType.CommandArg).ParameterValue);
                break;
            case ControlType.HybridGrafikEye:
                openStopPresetAssignment =
                    openStopPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveRaiseToHiliteAssignment);
                openStopPresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg, 1);
                break;
            case ControlType.Drape:
            default:
                openStopPresetAssignment =
                    openStopPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveRaiseToHiliteAssignment);
                break;
        }

        openStopPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Time, 0, true);
    }

    /// <summary>
    /// Close step mirrors the open step: GrafikEye lowers with the copied CommandArg, Drape closes,
    /// and other controls get ChangeAssignment. HybridGrafikEye still uses MoveRaiseAssignment and
    /// differs from its open command only by CommandArg 2 instead of 1.
    /// </summary>
    private static void CreateClosePresetAssignment(Preset closePreset, PresetAssignment presetAssignment)
    {
        PresetAssignment closePresetAssignment;
        switch (presetAssignment.AssignableObject.ControlType)
        {
            case ControlType.GrafikEye:
                closePresetAssignment =
                    closePreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveLowerAssignment);
                closePresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg,
                    presetAssignment.ObservableAssignmentCommandParameters
                        .First(i => i.ParameterType == AssignmentCommandParameterType.CommandArg).ParameterValue);
                break;
            case ControlType.HybridGrafikEye:
                closePresetAssignment =
                    closePreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveRaiseAssignment);
                closePresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg, 2);
                break;
            case ControlType.Drape:
                closePresetAssignment = closePreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                    AssignmentCommandType.CloseAssignment);
                break;
            default:
                closePresetAssignment = closePreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                    AssignmentCommandType.ChangeAssignment);
                break;
        }

        closePresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Time, 0, true);
    }

    /// <summary>
    /// Stop after close mirrors stop after open with MoveLowerToHiliteAssignment; HybridGrafikEye
    /// again uses CommandArg 1.
    /// </summary>
    private static void
        CreateStopAfterClosePresetAssignment(Preset closeStopPreset, PresetAssignment presetAssignment)
    {
        PresetAssignment closeStopPresetAssignment;
        switch (presetAssignment.AssignableObject.ControlType)
        {
            case ControlType.GrafikEye:
                closeStopPresetAssignment =
                    closeStopPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveLowerToHiliteAssignment);
                closeStopPresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg,
                    presetAssignment.ObservableAssignmentCommandParameters
                        .First(i => i.ParameterType == AssignmentCommandParameterType.CommandArg).ParameterValue);
                break;
            case ControlType.HybridGrafikEye:
                closeStopPresetAssignment =
                    closeStopPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveLowerToHiliteAssignment);
                closeStopPresetAssignment.UpdateParameter(AssignmentCommandParameterType.CommandArg, 1);
                break;
            case ControlType.Drape:
            default:
                closeStopPresetAssignment =
                    closeStopPreset.AddNewPresetAssignment(presetAssignment.AssignableObject,
                        AssignmentCommandType.MoveLowerToHiliteAssignment);
                break;
        }

        closeStopPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Time, 0, true);
    }

    /// <summary>
    /// Used only after extraction: the open step's assignments are copied into the button's preset
    /// while its list-changed events are held back.
    /// </summary>
    private static void CopyPresetAssignmentFromSequence(Sequence sequence,
        SingleActionProgrammingModel singleActionProgrammingModel)
    {
        singleActionProgrammingModel.Preset.SuppressListChangedEvent = true;
        sequence.ObservableSequenceSteps[0].StepPreset.CopyPresetAssignmentsTo(
            singleActionProgrammingModel.Preset);
        singleActionProgrammingModel.Preset.SuppressListChangedEvent = false;
    }
}
