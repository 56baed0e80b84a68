/*
 * Marks an enum member that has a property of the same name, of type PropertyType, on the class
 * TargetType; for FeatureFlagType these are the RoxString properties of FlagsContainer.
 */
namespace Belridor.Gulliver.EnumToProperty;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class ToPropertyAttribute : Attribute
{
    public ToPropertyAttribute(Type targetType, Type propertyType)
    {
        TargetType = targetType;
        PropertyType = propertyType;
    }

    public Type TargetType { get; }

    public Type PropertyType { get; }
}
