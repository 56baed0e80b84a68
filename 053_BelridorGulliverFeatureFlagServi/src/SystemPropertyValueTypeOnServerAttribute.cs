/*
 * Gives the value type a system property has on the flag server.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SystemPropertyValueTypeOnServerAttribute : Attribute
{
    public SystemPropertyValueTypeOnServerAttribute(SystemPropertyValueType valueType)
    {
        ValueType = valueType;
    }

    public SystemPropertyValueType ValueType { get; }
}
