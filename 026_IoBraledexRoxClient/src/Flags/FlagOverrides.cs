/*
 * Keeps a registry of client flags by full name and a map of developer-set override values,
 * persisted through a replaceable cache. ClientCore registers flags as they are created and later
 * calls Setup, which swaps in the real store and loads saved overrides. Each override change first
 * thaws the affected flag so its next read is evaluated again, then saves the whole map. Flags
 * consult this object through the reference passed to them, and the extension class groups
 * registered names by namespace for display.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Io.Braledex.Rox.Client.Flags
{
    public class FlagOverrides
    {
        private readonly FlagFreezeManager _flagFreezeManager;

        private readonly ConcurrentDictionary<string, IRoxClientFlag> _flags = new ConcurrentDictionary<string, IRoxClientFlag>();

        /// <summary>
        /// Starts as memory-only storage so overrides work before Setup; Setup replaces both this
        /// store and the loaded map.
        /// </summary>
        private Core.Client.ICache<IDictionary<string, string>> _storage = new InMemoryFlagStorage();
        private ConcurrentDictionary<string, string> _overrides = new ConcurrentDictionary<string, string>();

        internal FlagOverrides(FlagFreezeManager flagFreezeManager)
        {
            _flagFreezeManager = flagFreezeManager ?? throw new ArgumentNullException(nameof(flagFreezeManager));
        }


        /// <summary>
        /// Registers flag in order to be able to clear freeze state and
        /// subscribe to original value changes.
        /// </summary>
        /// <param name="flagName"></param>
        /// <param name="flag"></param>
        internal void RegisterFlag(string flagName, IRoxClientFlag flag)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }
            if (flag == null) { throw new ArgumentNullException(nameof(flag)); }

            // Hands the flag a back-reference so it can look up overrides; for a duplicate name
            // SetOverrides still runs on the new flag, but the registry keeps the first one.
            flag.SetOverrides(this);
            _flags.TryAdd(flagName, flag);
        }

        internal void Setup(Core.Client.ICache<IDictionary<string, string>> storage)
        {
            _storage = storage ?? throw new ArgumentNullException(nameof(storage));
            // Saved overrides are loaded even for names not yet registered, and they are copied
            // into a new concurrent map rather than edited in place.
            var overrides = storage.Read();
            _overrides = overrides == null
                ? new ConcurrentDictionary<string, string>()
                : new ConcurrentDictionary<string, string>(overrides);
        }

        /// <summary>
        /// Checks if flag has override.
        /// </summary>
        public bool HasOverride(string flagName)
        {
            if (flagName == null) { throw new ArgumentNullException(nameof(flagName)); }
            return _overrides.ContainsKey(flagName);
        }

        /// <summary>
        /// Overrides flag value.
        /// </summary>
        /// <param name="flagName"></param>
        /// <param name="flagValue"></param>
        public void SetOverride(string flagName, string flagValue)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }
            // Only registered flags can be overridden, while ClearOverride accepts any name.
            if (!_flags.TryGetValue(flagName, out var flag)) { throw new ArgumentException($"Flag is not registered: {flagName}"); }
            
            // Thawing means a value frozen until launch is evaluated again, at levels
            // FreezeContext.Unfreeze accepts, so the override can show without a restart.
            flag.Unfreeze(Freeze.UntilLaunch);

            _overrides.AddOrUpdate(flagName, flagValue, (_, v) => flagValue);
            // The whole map is saved on every change, not just the changed entry.
            _storage.Save(_overrides);
        }

        /// <summary>
        /// Retrieves the override value of a flag identified by <paramref name="flagName"/>.
        /// </summary>
        /// 
        /// <param name="flagName">The flag name.</param>
        /// <param name="overrideValue">Override value from the overrides.</param>
        /// <returns>
        /// <c>true</c> if an override found for the flag identified by <paramref name="flagName"/>; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentException"><paramref name="flagName"/> is null or empty.</exception>
        internal bool TryGetOverride(string flagName, out string overrideValue)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }
            // Unlike HasOverride, this rejects empty names as well as null ones.
            return _overrides.TryGetValue(flagName, out overrideValue);
        }

        /// <summary>
        /// Returns currently set flag override value or null.
        /// </summary>
        /// <param name="flagName">The flag name.</param>
        /// <returns>Override value if exists; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException"><paramref name="flagName"/> is null or empty.</exception>
        public string GetOverride(string flagName)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }
            return _overrides.TryGetValue(flagName, out var overrideValue) ? overrideValue : null;
        }

        /// <summary>
        /// Gets current flag value.
        /// </summary>
        /// <param name="flagName">The flag name.</param>
        /// <returns>Current flag value if exists; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException"><paramref name="flagName"/> is null or empty.</exception>
        public string GetCurrentValue(string flagName)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }
            // Returns null for unregistered names.
            return _flags.TryGetValue(flagName, out var flag) ? flag.PeekCurrentValue() : null;
        }

        /// <summary>
        /// Gets original flag value (pending if frozen).
        /// </summary>
        /// <param name="flagName">The flag name.</param>
        /// <returns>Original flag value if exists; otherwise, <c>null</c>.</returns>
        /// <exception cref="ArgumentException"><paramref name="flagName"/> is null or empty.</exception>
        public string GetOriginalValue(string flagName)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }
            return _flags.TryGetValue(flagName, out var flag) ? flag.GetOriginalValue() : null;
        }

        /// <summary>
        /// Clears flag override.
        /// </summary>
        /// <param name="flagName"></param>
        public void ClearOverride(string flagName)
        {
            if (string.IsNullOrEmpty(flagName)) { throw new ArgumentException(nameof(flagName)); }

            if (_flags.TryGetValue(flagName, out var flag))
            {
                flag.Unfreeze(Freeze.UntilLaunch);
            }

            // An unregistered name is still removed and saved, which clears overrides left behind
            // by flags that are no longer registered.
            _overrides.TryRemove(flagName, out _);
            _storage.Save(_overrides);
        }

        /// <summary>
        /// Clears all flags overrides.
        /// </summary>
        public void ClearOverride()
        {
            // The freeze manager reaches every freezable flag, not only the ones that had
            // overrides.
            _flagFreezeManager.Unfreeze(null, Freeze.UntilLaunch);
            _overrides.Clear();
            _storage.Save(_overrides);
        }

        internal IRoxClientFlag GetFlagByName(string flagName)
        {
            // A null name throws from ContainsKey; an unknown name returns null.
            return _flags.ContainsKey(flagName) ? _flags[flagName] : null;
        }

        /// <summary>
        /// ConcurrentDictionary.Keys returns a snapshot, so flags registered later do not appear in
        /// a list already taken.
        /// </summary>
        internal ICollection<string> GetFlagNames() => _flags.Keys;
    }

    static class FlagOverridesExtensions
    {
        /// <summary>
        /// Groups registered names by everything before their last dot, sorted case-insensitively;
        /// undotted names go under "Default Namespace". The filter is matched case-insensitively
        /// against the last segment only, so with filter "flow" the name "ui.checkout.newFlow"
        /// lands in group "ui.checkout" and "flow.enabled" is dropped.
        /// </summary>
        public static IDictionary<string, List<string>> GetFlagNamesGroupedByNamespace(this FlagOverrides overrides, string filterKey = null)
        {
            var flagNamesGroupedByNamespace = new Dictionary<string, List<string>>();
            var flagNames = overrides.GetFlagNames().ToArray();
            Array.Sort(flagNames, CaseInsensitiveComparer.Default);

            foreach (var flagName in flagNames)
            {
                var split = flagName.Split('.');

                if (split.Length <= 1)
                {
                    // For an undotted name the whole name is the last segment, so the filter tests
                    // all of it.
                    if (string.IsNullOrEmpty(filterKey) || flagName.ToLower().Contains(filterKey.ToLower()))
                    {
                        if (!flagNamesGroupedByNamespace.ContainsKey("Default Namespace"))
                            flagNamesGroupedByNamespace.Add("Default Namespace", new List<string>());

                        flagNamesGroupedByNamespace["Default Namespace"].Add(flagName);
                    }
                    continue;
                }

                if (string.IsNullOrEmpty(filterKey) || split[split.Length - 1].ToLower().Contains(filterKey.ToLower()))
                {
                    var @namespace = string.Join(".", split.Take(split.Length - 1));

                    if (!flagNamesGroupedByNamespace.ContainsKey(@namespace))
                        flagNamesGroupedByNamespace.Add(@namespace, new List<string>());

                    flagNamesGroupedByNamespace[@namespace].Add(flagName);
                }
            }

            return flagNamesGroupedByNamespace;
        }
    }
}
