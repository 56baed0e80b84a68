/*
 * Ties a member of another enum to one value of an enum-valued feature flag: the member is enabled
 * while the flag holds that value.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

public class EnumFeatureFlagTypeAttribute<T> : FeatureFlagTypeAttribute
    where T : struct, Enum
{
    public EnumFeatureFlagTypeAttribute(FeatureFlagType featureFlagType, T value)
        : base(featureFlagType)
    {
        Value = value;
    }

    public T Value { get; }

    protected override bool IsEnabled => FeatureFlagType.EnumValueEquals(Value);
}
