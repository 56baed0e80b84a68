/*
 * Kinds of preset edit outcome, separating shared-preset actions from edits to unshared presets.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum PresetEditingActionType
    {
        SharedPresetEditingCancelledAction = 0,
        NotSharedPresetModified = 1,
        PresetModified = 2,
        SharedPresetAddPresetAssignment = 3,
        SharedPresetModifyParameterValue = 4,
        // members named by 047, written here; numbers not in the first commit
        CancelChange = 5,
        DoNotChange = 6,
        None = 7
    }
}
