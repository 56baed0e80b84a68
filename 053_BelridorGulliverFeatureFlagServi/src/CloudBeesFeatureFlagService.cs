/*
 * The feature flag service the factory creates by default. Register builds one FlagsContainer per
 * flag namespace and registers it with the Rox client; SetProperty sends each system property to
 * the flag server under its server name and type; Setup starts the client with the environment key
 * and the app version, waits for the configuration, and loads saved overrides from the app data
 * folder. Flags read through the Rox flags, overrides included; a flag that is not registered reads
 * its default value. Dispose shuts the client down.
 */
using Io.Braledex.Rox.Client;
using Io.Braledex.Rox.Client.Flags;
using Io.Braledex.Rox.Core.CustomProperties;

namespace Belridor.Gulliver.FeatureFlagServiceProvider;

internal class CloudBeesFeatureFlagService : IFeatureFlagService
{
    private readonly Dictionary<string, FlagsContainer> flagsGroupedByNamespace = new();
    private readonly Dictionary<SystemPropertyType, object> systemProperties = new();
    private IFeatureFlagOverrideService overrideService;
    private string appDataLocation;

    public void Setup(string environmentKey, string appSemanticVersion = null, string appDataLocation = null)
    {
        this.appDataLocation = appDataLocation;
        // Overrides are saved by the override service, so the client keeps its own copy in memory.
        var options = new RoxOptions(new RoxOptions.RoxOptionsBuilder { Version = appSemanticVersion, BaseCachePath = null });
        // Wait wraps a rejected key's ArgumentException in an AggregateException.
        Rox.Setup(environmentKey, options).Wait();

        if (appDataLocation != null)
        {
            LoadSavedOverrides(appDataLocation);
        }
    }

    public void Register(IList<FeatureFlagType> featureFlagTypes)
    {
        foreach (var group in featureFlagTypes.GroupBy(featureFlagType => featureFlagType.GetNamespace()))
        {
            var flagsContainer = new FlagsContainer(group.ToList());
            flagsGroupedByNamespace[group.Key] = flagsContainer;
            Rox.Register(group.Key, flagsContainer);
        }
    }

    public IFeatureFlagOverrideService GetOverrideService() => overrideService;

    public void ResetOverrideService(string appDataLocation = null)
    {
        Rox.Overrides.ClearOverride();
        LoadSavedOverrides(appDataLocation);
    }

    public void LoadSavedOverrides(string appDataLocation = null)
    {
        overrideService = new CloudBeesFlagOverrideService(flagsGroupedByNamespace, appDataLocation ?? this.appDataLocation);
    }

    public void SetProperty(SystemPropertyType type, object value)
    {
        systemProperties[type] = value;
        var valueType = type.GetAttribute<SystemPropertyValueTypeOnServerAttribute>()?.ValueType ?? SystemPropertyValueType.String;
        var customPropertyType = valueType switch
        {
            SystemPropertyValueType.Boolean => CustomPropertyType.BOOL,
            SystemPropertyValueType.Double => CustomPropertyType.DOUBLE,
            SystemPropertyValueType.Integer => CustomPropertyType.INT,
            SystemPropertyValueType.SemVersion => CustomPropertyType.SEMVER,
            _ => CustomPropertyType.STRING
        };
        Rox.SetCustomProperty(type.GetNameDefinedOnFeatureFlagServer(), customPropertyType, value);
    }

    public object GetProperty(SystemPropertyType type) => systemProperties.GetValueOrDefault(type);

    public bool IsFeatureFlagEnabled(FeatureFlagType featureFlagType)
    {
        return GetRoxString(featureFlagType) switch
        {
            RoxFlag roxFlag => roxFlag.IsEnabled(),
            RoxString roxString => roxString.GetValue()?.HasValue() == true,
            null => featureFlagType.GetDefaultValue() switch
            {
                bool value => value,
                string value => value.HasValue(),
                _ => false
            }
        };
    }

    public string GetFeatureFlagStringValue(FeatureFlagType featureFlagType)
    {
        return GetRoxString(featureFlagType)?.GetValue()
            ?? (featureFlagType.GetDefaultValue() is bool value ? value.ToString().ToLower() : featureFlagType.GetDefaultValue()?.ToString());
    }

    public void Dispose()
    {
        Rox.Shutdown();
        flagsGroupedByNamespace.Clear();
        overrideService = null;
    }

    private RoxString GetRoxString(FeatureFlagType featureFlagType)
    {
        return flagsGroupedByNamespace.TryGetValue(featureFlagType.GetNamespace(), out var flagsContainer)
            ? flagsContainer.GetRoxString(featureFlagType)
            : null;
    }
}
