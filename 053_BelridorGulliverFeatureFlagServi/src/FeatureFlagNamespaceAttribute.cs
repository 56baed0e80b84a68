/*
 * Names the namespace a feature flag is registered under on the flag server; the flag's name there
 * is this namespace, a dot and the member name.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

[AttributeUsage(AttributeTargets.Field)]
public sealed class FeatureFlagNamespaceAttribute : Attribute
{
    public FeatureFlagNamespaceAttribute(string @namespace)
    {
        Namespace = @namespace;
    }

    public string Namespace { get; }
}
