/*
 * Exposes a feature flag whose value is one name of an enum, as a string choice. The options are
 * the enum's names, reads and writes go through the flag services, and SelectedValue is a binding
 * alias for the base's current value that writes an override when set.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Main.FeatureFlagOverride
{
    public class FeatureFlagEnumVM : FeatureFlagVMBase<string>
    {
        private readonly List<string> availableFeatureFlagEnumValues;
        public List<string> AvailableFeatureFlagEnumValues => availableFeatureFlagEnumValues;

        public string SelectedValue
        {
            get => CurrentValue;
            set => SetOverride(value);
        }

        public FeatureFlagEnumVM(FeatureFlagType featureFlagType, Type enumType)
             : base(featureFlagType)
        {
            // set available options
            availableFeatureFlagEnumValues = [.. Enum.GetNames(enumType)];
        }

        protected override void SetOverrideInternal(string newValue)
        {
            FeatureFlagOverrideService.SetOverride(FeatureFlagType, newValue);
        }

        protected override string GetOriginalValueInternal()
        {
            return FeatureFlagOverrideService.GetOriginalString(FeatureFlagType);
        }

        protected override string GetCurrentValueInternal()
        {
            return FeatureFlagService.GetFeatureFlagStringValue(FeatureFlagType);
        }

        /// <summary>
        /// Re-announces SelectedValue whenever the base reports a new current value, because
        /// bindings watch SelectedValue rather than CurrentValue.
        /// </summary>
        protected override void OnCurrentValueChanged()
        {
            OnPropertyChanged(nameof(SelectedValue));
        }
    }
}
