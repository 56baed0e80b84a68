/*
 * Applies and clears group programming across every button of one button group. To add an object,
 * it first checks that the group's parent is a device and that the object's control type supports
 * group programming. It then keeps only the buttons whose programming accepts the object and adds
 * a preset assignment, with a default level, to their presets. Removal works either on every
 * group-capable assignment or on one given object, across every preset of every button.
 */
using System.Linq;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common.GroupProgramming
{
    /// <summary>
    /// Encapsulates the logic for supporting old group programming for all supported devices
    /// </summary>
    internal class DefaultGroupProgrammer : GroupProgrammerBase
    {
        internal DefaultGroupProgrammer(ButtonGroupModelView buttonGroupModelView) : base(buttonGroupModelView)
        {
        }

        /// <summary>
        /// Re-runs the per-object add for each distinct object already programmed somewhere in the
        /// group, so objects programmed on one button are spread to the other buttons that accept
        /// them.
        /// </summary>
        public override void AddGroupProgramming()
        {
            foreach (AssignableObjectModelViewBase assignableObjectModelView in buttonGroupModelView.AllDistinctAssignableObjectsProgrammed)
            {
                AddGroupProgramming(assignableObjectModelView);
            }
        }

        public override void AddGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Stops before touching any button when the group's parent is not a device or the
            // object's control type lacks group programming support.
            if (SupportsGroupProgramming(assignableObjectModelView) == false){
                return;
            }

            // Only pick those buttons that support this assignableObjectModelView
            foreach (KeypadButtonModelView buttonModelView in buttonGroupModelView.KeypadButtonModelViewCollection.Where(buttonMV =>
                   IsProgrammingSupported(assignableObjectModelView, buttonMV)))
            {
                // Also only get those Presets where assignableObjectModelView is not already programmed
                foreach (PresetModelView existingPreset in buttonModelView.ProgrammingModelView.PresetContainerModelViewCollection.Select(containerMV => containerMV.Preset)){
                    if (existingPreset.PresetAssignmentModelViewCollection.FirstOrDefault(
                            presetAssignment =>
                                presetAssignment.AssignableObjectModelView.Equals(assignableObjectModelView)) != null)
                    {
                        continue;
                    }

                    // The base helper catches and logs any failure, so a rejected add on one
                    // preset does not stop the loop over the remaining presets and buttons.
                    AddNewPresetAssignmentAndSetLevel(buttonModelView, existingPreset, assignableObjectModelView);
                }
            }
        }

        public override void RemoveGroupProgramming()
        {
            foreach (var buttonMV in this.buttonGroupModelView?.KeypadButtonModelViewCollection)
            {
                foreach (var presetContainerModelView in buttonMV.ProgrammingModelView.PresetContainerModelViewCollection)
                {
                    var preset = presetContainerModelView.Preset;
                    // Walks backwards because RemovePresetAssignment shrinks the collection being
                    // indexed; counting upwards would skip the item that slides into the freed
                    // slot.
                    for (int i = preset.PresetAssignmentModelViewCollection.Count - 1; i >= 0; i--)
                    {
                        var presetAssignmentMV = preset.PresetAssignmentModelViewCollection[i];
                        // Only assignments whose control type is group-capable are removed;
                        // assignments of other control types stay in place.
                        if (SupportsGroupProgramming(presetAssignmentMV.AssignableObjectModelView))
                        {
                            preset.RemovePresetAssignment(presetAssignmentMV.AssignableObjectModelView);
                        }
                    }
                }
            }
        }

        public override void RemoveGroupProgramming(AssignableObjectModelViewBase assignableObjectModelView)
        {
            if (SupportsGroupProgramming(assignableObjectModelView) == false)
            {
                return;
            }

            foreach (var buttonMV in this.buttonGroupModelView.KeypadButtonModelViewCollection)
            {
                foreach (var presetContainerModelView in buttonMV.ProgrammingModelView.PresetContainerModelViewCollection)
                {
                    // Called for every preset of every button without first checking that the
                    // preset actually holds the object.
                    presetContainerModelView.Preset.RemovePresetAssignment(assignableObjectModelView);
                }
            }
        }
    }
}
