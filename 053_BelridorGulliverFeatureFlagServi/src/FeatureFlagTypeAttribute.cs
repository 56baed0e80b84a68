/*
 * Ties a member of another enum (a menu item, a shade type, a load type) to the feature flag that
 * makes it available. A member with several of these attributes is enabled when any one of them
 * is; a member with none is always enabled.
 */
using System.Reflection;

namespace Belridor.Gulliver.FeatureFlagServiceProvider;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class FeatureFlagTypeAttribute : Attribute
{
    public FeatureFlagTypeAttribute(FeatureFlagType featureFlagType)
    {
        FeatureFlagType = featureFlagType;
    }

    public FeatureFlagType FeatureFlagType { get; }

    protected virtual bool IsEnabled => FeatureFlagType.IsFeatureFlagEnabled();

    public static bool IsFeatureFlagEnabled(MemberInfo member)
    {
        var attributes = member?.GetCustomAttributes<FeatureFlagTypeAttribute>().ToList();
        return attributes == null || attributes.Count == 0 || attributes.Any(attribute => attribute.IsEnabled);
    }
}
