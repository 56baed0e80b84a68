/*
 * Declares the contract for the flag service that the app uses. A caller sets it up with an
 * environment key and, optionally, the app version and a data folder. It then registers the flag
 * types, sets user properties keyed by SystemPropertyType, and asks whether a flag is on or what
 * string it holds. Overrides are handled by a separate IFeatureFlagOverrideService that
 * GetOverrideService returns. ResetOverrideService and LoadSavedOverrides each take an optional
 * data folder, so saved overrides can still be reached when the folder is known only after Setup.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    /// <summary>
    /// Extends IDisposable, so whoever creates an implementation owns it and should dispose it once
    /// flags are no longer read. GetProperty returns object, so callers cast the result to the type
    /// they expect.
    /// </summary>
    public interface IFeatureFlagService : IDisposable
    {
        //
        // Summary:
        //     Sets up the feature flag service.
        //
        // Parameters:
        //   environmentKey:
        //     A string identifying the environment key.
        void Setup(string environmentKey, string appSemanticVersion = null, string appDataLocation = null);

        /// <summary>
        /// Registers featureflag, flags should be registered before user creation
        /// </summary>
        void Register(IList<FeatureFlagType> featureFlagTypes);

        // Summary:
        //     Gets the override service for managing feature flag overrides.
        /// <returns>
        /// The feature flag override service instance.
        /// </returns>
        IFeatureFlagOverrideService GetOverrideService();


        // Summary:
        //     Sets a user property with the specified type.
        //
        // Parameters:
        //   type:
        //     The type of the property to set.
        //
        //   value:
        //     The value of the property to set.
        void SetProperty(SystemPropertyType type, object value);


        // Summary:
        //     Gets the value of a user property with the specified type.
        //
        // Parameters:
        //   type:
        //     The type of the property to retrieve.
        //
        // Returns:
        //     The value of the property with the specified type.
        object GetProperty(SystemPropertyType type);


        // Summary:
        //     Determines if a feature flag is enabled.
        //
        // Parameters:
        //   featureFlagType:
        //     The feature flag type.
        //
        // Returns:
        //     True if the feature flag is enabled, false otherwise.
        bool IsFeatureFlagEnabled(FeatureFlagType featureFlagType);

        /// <summary>
        /// Gets the string value of a feature flag.
        /// </summary>
        /// <param name="featureFlagType">The feature flag type.</param>
        /// <returns>The string value of the feature flag.</returns>
        string GetFeatureFlagStringValue(FeatureFlagType featureFlagType);

        /// <summary>
        /// Resets override service to clear all overrides and create new instance.
        /// This is useful when appDataLocation is set after setup or when you need to clear all overrides.
        /// </summary>
        void ResetOverrideService(string appDataLocation = null);

        /// <summary>
        /// Calls override service to load all saved overrides.
        /// </summary>
        void LoadSavedOverrides(string appDataLocation = null);
    }
}
