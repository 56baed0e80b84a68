/*
 * Chooses which group programmer, if any, handles a keypad button, based on its group's toggle,
 * the button and keypad kind, and a feature flag.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common.GroupProgramming
{
    internal static class GroupProgrammerFactory
    {
        internal static IGroupProgrammer Build(KeypadButtonModelView keypadButtonModelView)
        {
            // A button given on its own is treated as using the normal preset type.
            return GetGroupProgrammerBasedOnFeatureFlag(keypadButtonModelView, PresetType.Normal);
        }

        internal static IGroupProgrammer Build(PresetContainerModelView presetContainerModelView)
        {
            // The button is taken from the container's programming parent; if that parent is not a
            // keypad button, the later check receives null and no programmer is built.
            return presetContainerModelView is null
                ? null
                : GetGroupProgrammerBasedOnFeatureFlag(presetContainerModelView.ProgrammingModelView?.ParentModelView as KeypadButtonModelView, presetContainerModelView.PresetType);
        }

        private static IGroupProgrammer GetGroupProgrammerBasedOnFeatureFlag(KeypadButtonModelView keypadButtonModelView, PresetType presetType)
        {
            // Null is returned whenever the button is null, has no group, or its group has group
            // programming switched off.
            if (keypadButtonModelView?.ButtonGroupAssignedTo?.ToggleGroupProgramming == true)
            {
                // Sunnata load controller buttons get the per-preset-type programmer with no
                // feature flag check.
                if (keypadButtonModelView.IsSunnataLoadControllerButton)
                {
                    return new PresetContainerGroupProgrammer(keypadButtonModelView, presetType);
                }
                
                // Aviena keypads get the preset-container programmer only while the phase-two flag
                // is on; with it off they fall through to null and never receive the default
                // programmer.
                if (keypadButtonModelView.ParentModelView is ControlStationDeviceModelView parentKeypadMV && parentKeypadMV.IsAvienaKeypad)
                {
                    if (FeatureFlagType.AthenaGroupProgrammingPhase2.IsFeatureFlagEnabled())
                    {
                        return new PresetContainerGroupProgrammer(keypadButtonModelView, presetType);
                    }
                }
                else
                {
                    // Every other button uses the default programmer, built on the whole button
                    // group rather than the single button.
                    return new DefaultGroupProgrammer(keypadButtonModelView.ButtonGroupAssignedTo);
                }
            }
            
            return null;
        }
    }
}
