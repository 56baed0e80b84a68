/*
 * Gives a feature flag's default value, either for one product type or, with a blank ProductType,
 * for every product type that has none of its own; GetDefaultValue picks between them.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class DefaultValueForProductTypeAttribute : Attribute
{
    public DefaultValueForProductTypeAttribute()
    {
    }

    public DefaultValueForProductTypeAttribute(object value)
    {
        Value = value;
    }

    public string ProductType { get; set; }

    public object Value { get; set; }
}
