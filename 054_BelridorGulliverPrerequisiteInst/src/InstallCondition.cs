/*
 * Describes one registry test from the JSON and evaluates it against the live registry. IsMatched
 * opens the key named by RegistryPath in the chosen registry view. If the key is missing the
 * result is false; otherwise ConditionType picks a version comparison, a plain existence test or a
 * value comparison driven by the pipe-separated RegistryValue. Installation calls IsMatched for
 * its checks and reuses GetRegistryData and RegistryValue when it writes a registry entry.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    [BelridorLogging]
    public class InstallCondition
    {
        /// <summary>
        /// Separates the required entries of a MultiString value.
        /// </summary>
        public const char ValueSeparator = ',';

        private static ILogger<InstallCondition> Log => BelridorLogging<InstallCondition>.Log;

        #region Information from Json file

        public InstallationConditionType ConditionType { get; set; }

        public string RegistryPath { get; set; }

        public string RegistryValue { get; set; }

        /// <summary>
        /// Selects the registry view; Default uses the static Registry roots rather than opening a
        /// base key.
        /// </summary>
        public RegistryView TargetRegistry { get; set; }

        #endregion Information from Json file

        internal bool IsMatched()
        {
            var installed = false;
            var registryPathData = GetRegistryData();
            var rootKey = registryPathData.Root.GetRegistryRootKey(TargetRegistry);
            using var ownedBaseKey = TargetRegistry == RegistryView.Default ? null : rootKey;
            using var subKey = rootKey.OpenSubKey(registryPathData.SubKeyPath);
            if (subKey != null)
            {
                // LocalDBRegistry, RegistryDataEqual and None all go to the default
                // value-comparison branch.
                switch (ConditionType)
                {
                    case InstallationConditionType.RegistryVersionGreaterThan:
                        {
                            installed = CheckRegistryExistsWithVersion(subKey);
                            break;
                        }
                    case InstallationConditionType.RegistryExists:
                        installed = true;
                        break;
                    default:
                        {
                            var requiredParams = new RegistrySubKeyParameter(RegistryValue);
                            var currentValue = subKey.GetValue(requiredParams.ValueName);
                            // A missing value means not matched.
                            if (currentValue != null)
                            {
                                switch (requiredParams.ValueKind)
                                {
                                    case RegistryValueKind.MultiString:
                                        // Every required entry must be present, in any order. For
                                        // example, required "a,b" matches ["b","x","a"].
                                        var valuesRequired = requiredParams.Value.Split(ValueSeparator).ToList();
                                        // Reads the value again and casts it to a string array,
                                        // the form a MultiString value takes.
                                        var currentValues = new List<string>((string[])subKey.GetValue(requiredParams.ValueName) ?? Array.Empty<string>());
                                        installed = valuesRequired.All(requiredValue => currentValues.Contains(requiredValue));
                                        break;

                                    case RegistryValueKind.String:
                                        // Ordinal string equality, so a difference in letter case
                                        // fails.
                                        installed = requiredParams.Value == Convert.ToString(currentValue);
                                        break;

                                    case RegistryValueKind.DWord:
                                        // Both sides are converted before comparing, so "1" in the
                                        // JSON equals a stored 1.
                                        installed = Convert.ToInt32(requiredParams.Value) == Convert.ToInt32(currentValue);
                                        break;

                                    case RegistryValueKind.QWord:
                                        installed = Convert.ToInt64(requiredParams.Value) == Convert.ToInt64(currentValue);
                                        break;
                                }
                            }
                        }
                        break;
                }
            }

            return installed;
        }

        /// <summary>
        /// Any parse or cast failure is logged and reported as not matched.
        /// </summary>
        private bool CheckRegistryExistsWithVersion(RegistryKey key)
        {
            bool installed = false;
            if (RegistryValue != null)
            {
                try
                {
                    var requiredParams = new RegistrySubKeyParameter(RegistryValue);
                    var currentValue = key.GetValue(requiredParams.ValueName);
                    if (currentValue is not null)
                    {
                        var currentVersion = GetVersion($"{currentValue}");
                        var requiredVersion = new Version(requiredParams.Value);
                        // Version comparison by parts. For example, a stored 16.0.1000.6 meets a
                        // required 15.0.
                        installed = currentVersion >= requiredVersion;
                    }
                }
                catch (Exception error)
                {
                    Log.LogError(error);
                }
            }
            return installed;
        }

        /// <summary>
        /// Gets the valid version from registry.
        /// </summary>
        /// <param name="registryVersion">version received from registry.</param>
        /// <returns>returns valid version</returns>
        private Version GetVersion(string registryVersion)
        {
            // Strips everything except digits and dots, so "v2.1.3-beta" becomes "2.1.3". A result
            // with fewer than two parts makes new Version throw, and the caller catches it.
            registryVersion = Regex.Replace(registryVersion, @"[^0-9.]+", "");
            return new Version(registryVersion);
        }

        /// <summary>
        /// Parses RegistryPath again on every call.
        /// </summary>
        internal RegistryData GetRegistryData()
        {
            return new RegistryData(RegistryPath);
        }
    }
}
