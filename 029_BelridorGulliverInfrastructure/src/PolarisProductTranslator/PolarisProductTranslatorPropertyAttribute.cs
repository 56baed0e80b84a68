/*
 * Declares an attribute that gives a property a fixed alias string. Code that maps saved product
 * data can then find the property by that alias, and the mapping keeps working through renames of
 * the property or its class as long as the alias stays the same. Because AttributeUsage leaves
 * AllowMultiple at its default, each property carries at most one alias.
 */
namespace Belridor.Gulliver.Infrastructure.PolarisProductTranslator;

/// <summary>
/// An attribute to set an alias name for property. This can be used to track a property
/// across versions of the application, irrespective of changes to the name
/// of the property/class. It is a safe to do string comparison instead of type comparison
/// to track properties
/// This attribute takes only string parameter to set an alias.
/// This should be applied atleast to class properties.
/// This attribute is predefined by PolarisProductTranslator for setting
/// property alias in PolarisProductTranslatorPopulate method.
/// If the intention is to rename a property/class, and also provide a
/// PolarisProductTranslatorPopulate method. Alias should be used instead of
/// directly referring to the renamed property
/// </summary>
[System.AttributeUsage(
AttributeTargets.Property)]
public class PolarisProductTranslatorPropertyAttribute : System.Attribute
{
    /// <summary>
    /// Property to set the alias name. This is set via the constructor.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// constructor to set the Aliasname with attribute
    /// </summary>
    /// <param name="name">alias name to set</param>
    public PolarisProductTranslatorPropertyAttribute(string name)
    {
        // The alias is stored exactly as given; null or empty text is not rejected here.
        this.Name = name;
    }
}
