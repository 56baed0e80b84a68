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
}
