namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    /// <summary>
    /// Service for managing temporary feature flag overrides.
    /// </summary>
    public interface IFeatureFlagOverrideService
    {
        /// <summary>
        /// Check if a feature flag has an override.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type to check</param>
        /// <returns>True if an override exists, false otherwise</returns>
        bool HasOverride(FeatureFlagType featureFlagType);

        /// <summary>
        /// Check if a feature flag can be overridden.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type to check</param>
        /// <returns>True if override is allowed, false otherwise</returns>
        bool IsOverrideAllowed(FeatureFlagType featureFlagType);

        /// <summary>
        /// Set a boolean override for a feature flag.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type to override</param>
        /// <param name="value">The boolean value to use as override</param>
        void SetOverride(FeatureFlagType featureFlagType, bool value);

        /// <summary>
        /// Set a string override for a feature flag.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type to override</param>
        /// <param name="value">The string value to use as override</param>
        void SetOverride(FeatureFlagType featureFlagType, string value);

        /// <summary>
        /// Clear override for a specific feature flag, reverting to original value.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type to clear override for</param>
        void ClearOverride(FeatureFlagType featureFlagType);

        /// <summary>
        /// Clear all active overrides.
        /// </summary>
        void ClearAllOverrides();

        /// <summary>
        /// Get the original (non-overridden) boolean value for a feature flag.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type</param>
        /// <returns>Original boolean value from service</returns>
        bool GetOriginalBool(FeatureFlagType featureFlagType);

        /// <summary>
        /// Get the original (non-overridden) string value for a feature flag.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type</param>
        /// <returns>Original string value from service</returns>
        string GetOriginalString(FeatureFlagType featureFlagType);

        /// <summary>
        /// Get a string representation of overridden flags.
        /// </summary>
        string GetOverriddenFlagValues();
    }
}
