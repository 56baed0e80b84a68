/*
 * Attaches an enum type to whatever it decorates, so code reading a flag's string value can map
 * the names in it to that enum.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider.Attributes;

/// <summary>
/// Attribute to be used to mark enum type when feature flags string value refers this enum value as permissions
/// Example: a feature flag value is "Admin, Dealer" it stands for there only Admin and Dealer user groups have permission to access feature
/// But with this attribute we can say the string value refers "ElectroCADWebUsersEnum" enum
/// This infrastructure is to support older CloudBees feature flag service
/// </summary>
public class FeatureFlagEnumAttribute : Attribute
{
    /// <summary>
    /// Create an instance of FeatureFlagEnumAttribute
    /// </summary>
    /// <param name="enumType">Give enum type</param>
    public FeatureFlagEnumAttribute(Type enumType)
    {
        // The type is stored as given; nothing here checks that it is an enum or that it is
        // non-null.
        this.EnumType = enumType;
    }

    /// <summary>
    /// Type of the enum
    /// </summary>
    public Type EnumType { get; }

}
