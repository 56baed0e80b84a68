/*
 * Keeps local developer overrides of feature flags. Each flag is resolved to its registered Rox
 * flag name through the containers grouped by namespace, and overrides are applied through
 * Rox.Overrides. Every public change rewrites a JSON file in the app data folder. The constructor
 * reads that file back at once, so saved overrides take effect as soon as the service exists.
 * Boolean overrides are stored as the string "true" or as null, and are read back as true exactly
 * when the stored value is non-null.
 */
using System;
using Io.Braledex.Rox.Core.Entities;
using System.Collections.Generic;
using Io.Braledex.Rox.Client;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    internal class CloudBeesFlagOverrideService : IFeatureFlagOverrideService
    {
        /// <summary>
        /// Keyed by the string from GetNamespace. Every flag looked up here needs its namespace as
        /// a key, or the dictionary indexer throws.
        /// </summary>
        private readonly Dictionary<string, FlagsContainer> flagsGroupedByNamespace;
        private readonly string overrideFile;

        /// <summary>
        /// The dictionary must already hold every container when this runs, because loading saved
        /// overrides walks it straight away.
        /// </summary>
        internal CloudBeesFlagOverrideService(Dictionary<string, FlagsContainer> flagsGroupedByNamespace, string appDataLocation)
        {
            this.flagsGroupedByNamespace = flagsGroupedByNamespace;
            overrideFile = Path.Combine(appDataLocation, "featureOverrides.json");
            LoadSavedOverrides();
        }

        public string GetOverriddenFlagValues()
        {
            var sb = new System.Text.StringBuilder();

            // Output is one line per overridden flag, such as "SomeFlag: true (OVERRIDE)". Flags
            // without an override are left out, so an empty string means there are none.
            foreach (var (_, flagsContainer) in flagsGroupedByNamespace)
            {
                foreach (var flag in flagsContainer.FeatureFlagTypes)
                {
                    if (HasOverride(flag))
                    {
                        var value = Rox.Overrides.GetOverride(GetFeatureFlagNameWithNamespace(flag))!;
                        // A flag counts as boolean when its default value is a bool. A non-null
                        // stored value shows "true" and null shows "false", matching how
                        // SetOverrideRaw encodes booleans.
                        var displayValue = flag.GetDefaultValue() is bool
                            ? (value != null).ToString().ToLower()
                            : value;
                        sb.AppendLine($"{flag}: {displayValue} (OVERRIDE)");
                    }
                }
            }

            return sb.ToString();
        }

        #region Private

        private void LoadSavedOverrides()
        {
            try
            {
                if (!File.Exists(overrideFile))
                {
                    return;
                }

                // The expected shape is { "namespace": { "FlagName": value } }, using enum names
                // as keys. Namespaces or flags absent from the file are skipped, and a malformed
                // file ends in the catch below.
                var overrides = JObject.Parse(File.ReadAllText(overrideFile));

                foreach (var (ns, flagsContainer) in flagsGroupedByNamespace)
                {
                    if (overrides[ns] is JObject nsOverrides)
                    {
                        foreach (var flag in flagsContainer.FeatureFlagTypes)
                        {
                            if (IsOverrideAllowed(flag) && nsOverrides.ContainsKey($"{flag}"))
                            {
                                // A JSON false goes to the bool overload and becomes a null
                                // override. Any other non-bool value is stored by its string form,
                                // and a JSON null stores null.
                                var token = (nsOverrides[$"{flag}"] as JValue)?.Value;
                                if (token is bool b)
                                {
                                    // saveChanges is false so the file is not rewritten once per
                                    // flag while it is being read.
                                    SetOverrideRaw(flag, b, saveChanges: false);
                                }
                                else
                                {
                                    SetOverrideRaw(flag, token?.ToString(), saveChanges: false);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Fail silently - overrides are optional
            }
        }

        private void SaveOverrides()
        {
            // Rebuilt entirely from the current Rox overrides each time, so the file mirrors live
            // state rather than merging with older content.
            var allOverrides = new JObject();

            foreach (var (ns, flagsContainer) in flagsGroupedByNamespace)
            {
                var nsOverrides = new JObject();
                foreach (var flag in flagsContainer.FeatureFlagTypes)
                {
                    if (IsOverrideAllowed(flag) && HasOverride(flag))
                    {
                        var value = Rox.Overrides.GetOverride(GetFeatureFlagNameWithNamespace(flag))!;
                        if (flag.GetDefaultValue() is bool)
                        {
                            nsOverrides[$"{flag}"] = value != null;
                        }
                        else
                        {
                            nsOverrides[$"{flag}"] = value;
                        }
                    }
                }

                // Namespaces without overrides are omitted, so clearing everything writes an empty
                // object.
                if (nsOverrides.HasValues)
                {
                    allOverrides[ns] = nsOverrides;
                }
            }

            File.WriteAllText(overrideFile, allOverrides.ToString());
        }

        /// <summary>
        /// Maps true to "true" and false to null.
        /// </summary>
        private void SetOverrideRaw(FeatureFlagType featureFlagType, bool value, bool saveChanges)
        {
            SetOverrideRaw(featureFlagType, value ? "true" : null, saveChanges);
        }

        private void SetOverrideRaw(FeatureFlagType featureFlagType, string value, bool saveChanges)
        {
            if (!IsOverrideAllowed(featureFlagType))
            {
                return;
            }

            Rox.Overrides.SetOverride(GetFeatureFlagNameWithNamespace(featureFlagType), value);

            if (saveChanges)
            {
                SaveOverrides();
            }
        }

        private string GetFeatureFlagNameWithNamespace(FeatureFlagType featureFlagType)
        {
            var ns = featureFlagType.GetNamespace();
            // Throws InvalidOperationException when the container has no Rox entry for the flag. A
            // namespace missing from the dictionary makes the indexer throw before that.
            var roxFlag = flagsGroupedByNamespace[ns].GetRoxString(featureFlagType)
                ?? throw new InvalidOperationException(
                    $"Feature flag '{featureFlagType}' is not registered with the override service. " +
                    $"Ensure it is passed to the FlagsContainer constructor for namespace '{ns}'.");
            return roxFlag.Name;
        }

        #endregion

        #region Interface Implementation

        public bool HasOverride(FeatureFlagType featureFlagType)
        {
            return Rox.Overrides.HasOverride(GetFeatureFlagNameWithNamespace(featureFlagType));
        }

        public bool IsOverrideAllowed(FeatureFlagType featureFlagType)
        {
            return featureFlagType != FeatureFlagType.EnableFeatureFlagOverride;
        }

        public void SetOverride(FeatureFlagType featureFlagType, bool value)
        {
            SetOverrideRaw(featureFlagType, value, saveChanges: true);
        }

        public void SetOverride(FeatureFlagType featureFlagType, string value)
        {
            SetOverrideRaw(featureFlagType, value, saveChanges: true);
        }

        public void ClearOverride(FeatureFlagType featureFlagType)
        {
            Rox.Overrides.ClearOverride(GetFeatureFlagNameWithNamespace(featureFlagType));
            SaveOverrides();
        }

        public void ClearAllOverrides()
        {
            Rox.Overrides.ClearOverride();
            SaveOverrides();
        }

        public bool GetOriginalBool(FeatureFlagType featureFlagType)
        {
            // Case-sensitive: only an original string of exactly "true" gives true, so "True" or
            // null gives false.
            return GetOriginalString(featureFlagType) == "true";
        }

        public string GetOriginalString(FeatureFlagType featureFlagType)
        {
            return Rox.Overrides.GetOriginalValue(GetFeatureFlagNameWithNamespace(featureFlagType));
        }

        #endregion
    }
}
