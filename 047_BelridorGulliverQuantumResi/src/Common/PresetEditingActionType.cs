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
        SharedPresetModifyParameterValue = 4
    }
}
