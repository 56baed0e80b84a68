/*
 * Sorts PresetType values into raise/lower presets and press/on presets (Preset, PressPreset,
 * ONPreset). The combined check is true for either group and false for every other preset type.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public static class PresetTypeExtensionMethods
{
    public static bool IsRaiseLowerPreset(this PresetType presetType)
    {
        return (presetType == PresetType.LowerPreset
            || presetType == PresetType.RaisePreset);
    }

    public static bool IsPressOnPreset(this PresetType presetType)
    {
        return (presetType == PresetType.Preset
            || presetType == PresetType.PressPreset
            || presetType == PresetType.ONPreset);
    }

    public static bool IsRaiseLowerOrPressOnPreset(this PresetType presetType)
    {
        return presetType.IsPressOnPreset() || presetType.IsRaiseLowerPreset();
    }
}
