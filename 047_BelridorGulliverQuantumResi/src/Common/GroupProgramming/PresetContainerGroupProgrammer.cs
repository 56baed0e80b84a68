/*
 * Spreads one keypad button's preset programming to the other buttons in its button group, so that
 * each assignable object in a source preset also appears in the matching presets of the sibling
 * buttons. The public overrides either replay every programmed preset container in the group or
 * act on a single object, and both routes reach the private add and remove helpers. Those helpers
 * ask GetAllAssignableObjectsInOtherButtonPresets for target (button, preset container) pairs,
 * filtered by preset compatibility and by whether the object is already assigned. All work goes
 * through the buttonGroupModelView inherited from GroupProgrammerBase.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Common.GroupProgramming
{
    /// <summary>
    /// The purpose of this class is to group program actions in a way that it can be differentiated
    /// from the other card programming action. This helps in analytics.
    /// </summary>
    [BelridorLogging]
    internal class PresetContainerGroupProgrammer : GroupProgrammerBase
    {
        /// <summary>
        /// Preset type the programming came from; PresetType.NoPreset makes
        /// RemoveGroupProgramming() use each container's own preset type instead.
        /// </summary>
        private readonly PresetType sourcePresetType;

        /// <summary>
        /// Button the programming came from; it is left out of the target buttons for single-object
        /// adds and for all removals.
        /// </summary>
        private readonly KeypadButtonModelView sourceKeypadButtonModelView;

        /// <summary>
        /// The group handed to the base comes from the source button's ButtonGroupAssignedTo, so
        /// the source button must already belong to a group.
        /// </summary>
        internal PresetContainerGroupProgrammer(KeypadButtonModelView sourceKeypadButtonModelView, PresetType sourcePresetType) 
            : base(sourceKeypadButtonModelView.ButtonGroupAssignedTo)
        {
            this.sourcePresetType = sourcePresetType;
            this.sourceKeypadButtonModelView = sourceKeypadButtonModelView;
        }

        /// <summary>
        /// Rebuilds group programming from everything already programmed in the group; double tap
        /// is synced first, before any preset is touched.
        /// </summary>
        public override void AddGroupProgramming()
        {
            SyncAllowDoubleTap();

            //Actual Group Programming Code

            foreach (KeyValuePair<PresetContainerModelView, List<AssignableObjectModelViewBase>> programmedItem in buttonGroupModelView.AllProgrammedPresetsContainers)
            {
                foreach(var assignableObjectModelView in programmedItem.Value)
                {
                    // A null source button excludes no button, so every button in the group is
                    // checked; buttons that already hold the object are skipped later because only
                    // containers without it are returned.
                    this.AddGroupProgramming(null, programmedItem.Key.PresetType, assignableObjectModelView);
                }
            }
        }

        /// <summary>
        /// Propagates one newly assigned object from the source button's source preset to the
        /// sibling buttons.
        /// </summary>
        public override void AddGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView)
        {
            this.AddGroupProgramming(this.sourceKeypadButtonModelView, this.sourcePresetType, assignableObjectModelView);
        }

        /// <summary>
        /// Removes group programming for every object in every programmed container of the group,
        /// never from the source button itself.
        /// </summary>
        public override void RemoveGroupProgramming()
        {
            foreach (KeyValuePair<PresetContainerModelView, List<AssignableObjectModelViewBase>> programmedItem in buttonGroupModelView.AllProgrammedPresetsContainers)
            {
                // With a specific source preset type, each object is removed from presets
                // compatible with that type; continue skips the per-container loop below so no
                // object is removed twice.
                if(sourcePresetType != PresetType.NoPreset)
                {
                    foreach (var assignableObjectModelView in programmedItem.Value)
                    {
                        this.RemoveGroupProgramming(this.sourceKeypadButtonModelView, sourcePresetType, assignableObjectModelView);
                    }
                    continue;
                }

                foreach (var assignableObjectModelView in programmedItem.Value)
                {
                    this.RemoveGroupProgramming(this.sourceKeypadButtonModelView, programmedItem.Key.PresetType, assignableObjectModelView);
                }
            }
        }

        /// <summary>
        /// Removes one object from the sibling presets that are compatible with the source preset
        /// type.
        /// </summary>
        public override void RemoveGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView)
        {
            this.RemoveGroupProgramming(this.sourceKeypadButtonModelView, sourcePresetType, assignableObjectModelView);
        }

        /// <summary>
        /// One-way sync: if any button allows double tap (null counts as false), the whole group is
        /// set to allow it; the setting is never cleared here.
        /// </summary>
        private void SyncAllowDoubleTap()
        {
            if (buttonGroupModelView.KeypadButtonModelViewCollection.Any(button => button.ProgrammingModelView.AllowDoubleTap.GetValueOrDefault()))
            {
                buttonGroupModelView.SetAllowDoubleTap(true);
            }
        }

        private void AddGroupProgramming(KeypadButtonModelView sourceKeypadButton, PresetType sourcePresetType, AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Objects the base class rejects for group programming are ignored without error.
            if (!this.SupportsGroupProgramming(assignableObjectModelView)) return;

            // false asks only for containers that do not yet hold the object, which keeps repeated
            // adds from creating duplicate assignments.
            var applicableObjectAndPresetContainers = GetAllAssignableObjectsInOtherButtonPresets(sourceKeypadButton, sourcePresetType, assignableObjectModelView, false);
            foreach (var (buttonMV, presetContainerMV) in applicableObjectAndPresetContainers)
            {
                AddNewPresetAssignmentAndSetLevel(buttonMV, presetContainerMV.Preset, assignableObjectModelView);
            }
        }

        private void RemoveGroupProgramming(KeypadButtonModelView sourceKeypadButton, PresetType sourcePresetType, AssignableObjectModelViewBase assignableObjectModelView)
        {
            if (!this.SupportsGroupProgramming(assignableObjectModelView)) 
                return;

            // true asks only for containers that currently hold the object.
            var applicableObjectAndPresetContainers = GetAllAssignableObjectsInOtherButtonPresets(sourceKeypadButton, sourcePresetType, assignableObjectModelView, true);
            foreach (var (buttonMV, presetContainerMV) in applicableObjectAndPresetContainers)
            {
                // Each removal is guarded on its own, so one failing container is logged and the
                // rest are still processed.
                try
                {
                    presetContainerMV.Preset.RemovePresetAssignment(assignableObjectModelView);
                }
                catch (Exception exception)
                {
                    Log.LogError(exception, "Unable to add group programming to Button {ButtonPath} to button no. {ButtonNumber} due to exception {Exception}", buttonMV.GetFullPath(), buttonMV.ButtonNumber, exception);
                }
            }
        }

        /// <summary>
        /// Presets match when their types are equal, or when both are in the raise/lower/press-on
        /// family; for example, raise as source and press-on as target match, while a hold target
        /// only matches a hold source.
        /// </summary>
        private static bool IsProgrammingCompatibleForPresets(PresetType sourcePresetType, PresetContainerModelView targetPresetContainerModelView)
        {
            return sourcePresetType == targetPresetContainerModelView.PresetType ||
                   (sourcePresetType.IsRaiseLowerOrPressOnPreset() && targetPresetContainerModelView.PresetType.IsRaiseLowerOrPressOnPreset());
        }

        private IEnumerable<(KeypadButtonModelView, PresetContainerModelView)> GetAllAssignableObjectsInOtherButtonPresets(KeypadButtonModelView sourceButtonMV, PresetType sourcePresetType, AssignableObjectModelViewBase assignableObjectModelView, bool isProgrammed)
        {
            // Drops the source button and any button where IsProgrammingSupported rejects the
            // object; the query runs lazily as the caller iterates.
            var buttonsWithNoSceneForAssignableObjectModelView = this.buttonGroupModelView.KeypadButtonModelViewCollection.Where(buttonMV => buttonMV != sourceButtonMV && IsProgrammingSupported(assignableObjectModelView, buttonMV));
            foreach (var buttonMV in buttonsWithNoSceneForAssignableObjectModelView)
            {
                var presetContainers = buttonMV.ProgrammingModelView.PresetContainerModelViewCollection;
                foreach (var presetContainerMV in presetContainers)
                {
                    //Ensure we exclude the Hold Preset of the source button
                    if (!IsProgrammingCompatibleForPresets(sourcePresetType, presetContainerMV))
                        continue;

                    // With a null Preset the comparison is null != isProgrammed, which is always
                    // true, so containers without a preset are skipped in both add and remove
                    // modes.
                    if (presetContainerMV.Preset?.PresetAssignmentModelViewCollection.Any(paMV => paMV.AssignableObjectModelView == assignableObjectModelView) != isProgrammed) continue;

                    yield return (buttonMV, presetContainerMV);
                }
            }
        }

        /// <summary>
        /// Static logger shared through BelridorLogging for this type.
        /// </summary>
        private static ILogger<PresetContainerGroupProgrammer> Log => BelridorLogging<PresetContainerGroupProgrammer>.Log;
    }
}
