/*
 * Stand-in for the feature-flag SDK core, which is not served here, and for the flag server it
 * fetches from. The configuration comes from a local JSON file: the environment variable
 * BRALEDEX_CONFIGURATION_FOLDER names the folder, and the environment key names the file
 * (<folder>/<key>.json). The file gives flags by their full name ("namespace.Name"):
 *   { "flags": { "Ns.Flag": { "value": "false",
 *                             "rules": [ { "property": "systemType", "in": ["MyRoom"], "value": "true" } ] } } }
 * The first rule whose property (from the evaluation context, else a custom property) has one of
 * the "in" values, compared ignoring case, gives the value; else "value". A flag the file does not
 * name, or a value that does not fit the flag's kind, gives the flag's default.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Io.Braledex.Rox.Core.Client;
using Io.Braledex.Rox.Core.Configuration;
using Io.Braledex.Rox.Core.Context;
using Io.Braledex.Rox.Core.CustomProperties;
using Io.Braledex.Rox.Core.Entities;
using Io.Braledex.Rox.Core.Impression;

namespace Io.Braledex.Rox.Core
{
    public class Core
    {
        public const string ConfigurationFolderVariable = "BRALEDEX_CONFIGURATION_FOLDER";

        private readonly CancellationToken cancelToken;
        private readonly ConcurrentDictionary<string, RoxStringBase> flags = new();
        private readonly ConcurrentDictionary<string, (CustomPropertyType Type, Func<IContext, object> Value)> customProperties = new();
        private volatile IReadOnlyDictionary<string, FlagConfiguration> configuration = new Dictionary<string, FlagConfiguration>();
        private ISdkSettings sdkSettings;
        private IRoxOptions options;

        public Core(CancellationToken cancelToken = default)
        {
            this.cancelToken = cancelToken;
        }

        /// <summary>
        /// Names each public flag property of the container "namespace.Property" and evaluates it
        /// against this core from then on; the first flag of a name stays in the registry.
        /// </summary>
        public virtual ICollection<RoxStringBase> Register(string @namespace, IRoxContainer roxContainer)
        {
            ArgumentNullException.ThrowIfNull(@namespace);
            ArgumentNullException.ThrowIfNull(roxContainer);

            var registered = new List<RoxStringBase>();
            foreach (var property in roxContainer.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typeof(RoxStringBase).IsAssignableFrom(property.PropertyType) && property.GetValue(roxContainer) is RoxStringBase flag)
                {
                    flag.Name = @namespace.Length == 0 ? property.Name : $"{@namespace}.{property.Name}";
                    flag.Core = this;
                    flags.TryAdd(flag.Name, flag);
                    registered.Add(flag);
                }
            }
            return registered;
        }

        /// <summary>
        /// Checks the environment key, which must be letters, digits, '-' or '_', then fetches.
        /// </summary>
        public async Task Setup(ISdkSettings sdkSettings, IDeviceProperties deviceProperties, IRoxOptions options, bool raiseFetchErrors)
        {
            ArgumentNullException.ThrowIfNull(sdkSettings);
            ArgumentNullException.ThrowIfNull(options);
            var key = sdkSettings.ApiKey;
            if (string.IsNullOrWhiteSpace(key) || !key.All(c => char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_'))
            {
                throw new ArgumentException($"Invalid environment key [{key}]", nameof(sdkSettings));
            }

            this.sdkSettings = sdkSettings;
            this.options = options;
            await Fetch(raiseFetchErrors).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the configuration again. A failed fetch keeps the configuration held before, is
        /// logged and reported to ConfigurationFetchedHandler, and is thrown only when
        /// <paramref name="raiseErrors"/> is set.
        /// </summary>
        public async Task Fetch(bool raiseErrors)
        {
            if (sdkSettings == null)
            {
                throw new InvalidOperationException("Setup must run before Fetch.");
            }

            try
            {
                var folder = Environment.GetEnvironmentVariable(ConfigurationFolderVariable);
                if (string.IsNullOrEmpty(folder))
                {
                    throw new InvalidOperationException($"{ConfigurationFolderVariable} names no configuration folder.");
                }

                var json = await File.ReadAllTextAsync(Path.Combine(folder, sdkSettings.ApiKey + ".json"), cancelToken).ConfigureAwait(false);
                configuration = FlagConfiguration.Parse(json);
                foreach (var name in configuration.Keys.Where(name => !flags.ContainsKey(name)))
                {
                    Logging.Logging.Logger?.Warn($"Configuration names flag [{name}], which is not registered.");
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Logging.Logging.Logger?.Error("Configuration fetch failed.", ex);
                options.ConfigurationFetchedHandler?.Invoke(this, new ConfigurationFetchedArgs(false, ex.Message));
                if (raiseErrors)
                {
                    throw;
                }
                return;
            }

            options.ConfigurationFetchedHandler?.Invoke(this, new ConfigurationFetchedArgs(true, null));
        }

        public void AddCustomPropertyIfNotExists(string name, CustomPropertyType type, IDictionary<string, string> properties)
        {
            if (properties != null && properties.TryGetValue(name, out var value) && value != null)
            {
                AddCustomPropertyIfNotExists(name, type, (object)value);
            }
        }

        public void AddCustomPropertyIfNotExists(string name, CustomPropertyType type, object value)
            => AddCustomPropertyIfNotExists(name, type, _ => value);

        public void AddCustomPropertyIfNotExists(string name, CustomPropertyType type, Func<IContext, object> value)
            => customProperties.TryAdd(name, (type, value));

        /// <summary>Adds the property or replaces its value.</summary>
        public void SetCustomProperty(string name, CustomPropertyType type, object value)
            => customProperties[name] = (type, _ => value);

        /// <summary>The configured value of the flag, or null where its default applies.</summary>
        internal string Evaluate(RoxStringBase flag, IContext context)
        {
            if (flag.Name == null || !configuration.TryGetValue(flag.Name, out var flagConfiguration))
            {
                return null;
            }

            var value = flagConfiguration.Evaluate(name => GetPropertyValue(name, context));
            if (value != null && !flag.Accepts(value))
            {
                Logging.Logging.Logger?.Warn($"Configured value [{value}] does not fit flag [{flag.Name}]; its default is used.");
                return null;
            }
            return value;
        }

        internal void RaiseImpression(RoxStringBase flag, string value)
            => options?.ImpressionHandler?.Invoke(this, new ImpressionArgs(flag.Name, value));

        private string GetPropertyValue(string name, IContext context)
        {
            var value = context?.Get(name);
            if (value != null)
            {
                return Format(value is bool ? CustomPropertyType.BOOL : CustomPropertyType.STRING, value);
            }
            return customProperties.TryGetValue(name, out var property) ? Format(property.Type, property.Value(context)) : null;
        }

        private static string Format(CustomPropertyType type, object value) => value == null ? null : type switch
        {
            CustomPropertyType.BOOL => Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "true" : "false",
            CustomPropertyType.INT => Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            CustomPropertyType.DOUBLE => Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            CustomPropertyType.DATE => Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("o", CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture)
        };
    }

    /// <summary>One flag's entry in the configuration file.</summary>
    internal sealed class FlagConfiguration
    {
        private readonly List<(string Property, HashSet<string> Values, string Value)> rules = new();
        private string value;

        internal static IReadOnlyDictionary<string, FlagConfiguration> Parse(string json)
        {
            using var document = JsonDocument.Parse(json);
            var result = new Dictionary<string, FlagConfiguration>();
            foreach (var flag in document.RootElement.GetProperty("flags").EnumerateObject())
            {
                var flagConfiguration = new FlagConfiguration
                {
                    value = flag.Value.TryGetProperty("value", out var value) ? Text(value) : null
                };
                if (flag.Value.TryGetProperty("rules", out var rules))
                {
                    foreach (var rule in rules.EnumerateArray())
                    {
                        flagConfiguration.rules.Add((rule.GetProperty("property").GetString(),
                            rule.GetProperty("in").EnumerateArray().Select(Text).ToHashSet(StringComparer.OrdinalIgnoreCase),
                            Text(rule.GetProperty("value"))));
                    }
                }
                result[flag.Name] = flagConfiguration;
            }
            return result;
        }

        internal string Evaluate(Func<string, string> getPropertyValue)
        {
            foreach (var rule in rules)
            {
                var propertyValue = getPropertyValue(rule.Property);
                if (propertyValue != null && rule.Values.Contains(propertyValue))
                {
                    return rule.Value;
                }
            }
            return value;
        }

        private static string Text(JsonElement element) => element.ValueKind switch
        {
            JsonValueKind.String => element.GetString(),
            JsonValueKind.True => "true",
            JsonValueKind.False => "false",
            JsonValueKind.Null => null,
            _ => element.GetRawText()
        };
    }
}
