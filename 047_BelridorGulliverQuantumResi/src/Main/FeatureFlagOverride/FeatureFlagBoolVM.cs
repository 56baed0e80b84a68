/*
 * Exposes one boolean feature flag to the override view. The current value comes from the feature
 * flag service, while the original value and new overrides go through the override service;
 * FeatureFlagVMBase<bool> calls these overrides.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride
{
    public sealed class FeatureFlagBoolVM : FeatureFlagVMBase<bool>
    {
        public FeatureFlagBoolVM(FeatureFlagType featureFlagType)
            : base(featureFlagType) { }

        protected override bool GetCurrentValueInternal()
        {
            return FeatureFlagService.IsFeatureFlagEnabled(FeatureFlagType);
        }

        protected override bool GetOriginalValueInternal()
        {
            return FeatureFlagOverrideService.GetOriginalBool(FeatureFlagType);
        }

        protected override void SetOverrideInternal(bool newValue)
        {
            FeatureFlagOverrideService.SetOverride(FeatureFlagType, newValue);
        }
    }
}
