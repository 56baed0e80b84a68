/*
 * Starts and resets the feature-flag service without letting failures escape. Initialization reads
 * the environment key from the connection settings. It tags the service with the app version,
 * product name, current user id and packaging details, registers every known flag type, and only
 * then calls Setup with the key, the semantic version and the common app-data folder. It logs any
 * active overrides and can raise the crash-on-missing-string setting from a flag. Reset gives the
 * override service the same app-data folder passed to Setup.
 */
#region -- Using directives --

using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

#endregion

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// <see cref="FeatureFlagServiceHandler"/> Feature flag service handler.
    /// </summary>
    [BelridorLogging]
    internal static class FeatureFlagServiceHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Initializes the feature flag service.
        /// </summary>
        public static void InitializeFeatureFlagService()
        {
            // Declared outside the try block so the error handler can include the value in its log
            // entry.
            string featureFlagEnvironmentKeyValue = string.Empty;

            try
            {
                // A KeyNotFoundException raised anywhere in the try block is reported below as a
                // missing environment key.
                featureFlagEnvironmentKeyValue = BelridorServiceConnectionUrlProvider.GetConnectionString("FeatureFlagEnvironmentKey");

                IFeatureFlagService featureFlagService = FeatureFlagServiceFactory.GetService();
                var applicationAssemblyVersion = GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion();

                featureFlagService.SetProperty(SystemPropertyType.AppVersion, applicationAssemblyVersion);
                var productName = GulliverConfiguration.Instance.ProductType.GetName();
                featureFlagService.SetProperty(SystemPropertyType.ProductName, productName);
                featureFlagService.SetProperty(SystemPropertyType.AppUserId, UserManager.Instance.GetCurrentUser().UserGuid);
                featureFlagService.SetProperty(SystemPropertyType.IsRunningAsWindowsPackage, CoreInfrastructureUtilities.IsRunningAsWindowsPackage);
                // The package type is read only when running as a package; otherwise an empty
                // string is sent, so the property is always set.
                featureFlagService.SetProperty(SystemPropertyType.PackageType, CoreInfrastructureUtilities.IsRunningAsWindowsPackage ? CurrentPackageInfo.Instance.PackageType.ToString() : string.Empty);

                // Registration of all flag types happens before Setup in this sequence.
                featureFlagService.Register(FeatureFlagEnumExtensions.GetAllFeatureFlagTypes());

                var applicationSemanticAssemblyVersion = GulliverCoreConfiguration.Instance.GetApplicationAssemblySemanticVersion();
                // The app-data folder passed here is the same one that
                // ResetOverrideFeatureFlagService hands to the override service.
                featureFlagService.Setup(
                    featureFlagEnvironmentKeyValue,
                    applicationSemanticAssemblyVersion,
                    GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData);

                Log.LogInformation("FeatureFlag service has started. Version: {SemanticVersion} | Desktop App Version: {Version} | Product: {ProductName}",
                applicationSemanticAssemblyVersion, applicationAssemblyVersion, productName);

                // Log any overridden feature flags
                string overriddenFlags = featureFlagService.GetOverrideService()?.GetOverriddenFlagValues();
                // Logs only when overrides exist. A null override service gives a null string,
                // which is skipped.
                if (!string.IsNullOrEmpty(overriddenFlags))
                {
                    Log.LogInformation("Feature flag overrides active:\n{OverriddenFlags}", overriddenFlags);
                }

                // Update crash option using feature flag. Since this code is executed on app load feature flag will have correct value
                GulliverCoreConfiguration.Instance.CrashOnMissingI18NStringKeys |= FeatureFlagType.CrashOnNullI18nKeys.IsFeatureFlagEnabled();
            }
            catch (KeyNotFoundException)
            {
                // Logged at information level and names the missing key, not its value.
                Log.LogInformation("FeatureFlag service has failed to initialize as environment key [{EnvironmentKeyName}] is missing.", "FeatureFlagEnvironmentKey");
            }
            catch (Exception ex)
            {
                string debugEntry = "FeatureFlag service has failed to initialize";

                // Only an ArgumentException as the inner exception adds the key value to the
                // logged text.
                if (ex.InnerException is ArgumentException)
                {
                    debugEntry += $" as environment key value [{featureFlagEnvironmentKeyValue}] is incorrect.";
                }

                Log.LogError(ex, "{DebugEntry}", debugEntry);
            }
        }

        /// <summary>
        /// Resets the override feature flag value.
        /// </summary>
        public static void ResetOverrideFeatureFlagService()
        {
            try
            {
                IFeatureFlagService featureFlagService = FeatureFlagServiceFactory.GetService();

                string folderToCreateFlagsOverrideFile = GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData;
                featureFlagService.ResetOverrideService(folderToCreateFlagsOverrideFile);

                Log.LogInformation("OverrideFeatureFlag service has been reset");
            }
            catch (Exception ex)
            {
                // The failure is logged and not rethrown, so callers continue as if the reset had
                // finished.
                string debugEntry = "OverrideFeatureFlag service has failed to rest";
                Log.LogError(ex, "{DebugEntry}", debugEntry);
            }
        }
    }
}
