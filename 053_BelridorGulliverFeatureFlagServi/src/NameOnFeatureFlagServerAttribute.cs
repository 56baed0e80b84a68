/*
 * Gives the name an enum member has on the flag server, where it differs from the member name.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

[AttributeUsage(AttributeTargets.Field)]
public sealed class NameOnFeatureFlagServerAttribute : Attribute
{
    public NameOnFeatureFlagServerAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }

    /// <summary>The name the member has on the flag server (the form the parts above call).</summary>
    public static string GetName(Enum enumValue) => enumValue.GetNameDefinedOnFeatureFlagServer();
}
