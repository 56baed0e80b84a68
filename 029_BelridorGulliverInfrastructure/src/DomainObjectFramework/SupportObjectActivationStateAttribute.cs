namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework;

/// <summary>
/// Specifies that a field supports object activation feature.
/// Apply this attribute to a field to indicate it can be tracked and activated/deactivated.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SupportObjectActivationStateAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SupportObjectActivationStateAttribute"/> class.
    /// </summary>
    public SupportObjectActivationStateAttribute()
    {
    }
}
