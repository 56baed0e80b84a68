/*
 * Decides whether a domain object should be shown disabled. Only areas qualify: instance areas
 * always do, and template areas do only when the configured product type is QS.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.FloorPlan;

/// <summary>
/// Provides extension methods for <see cref="DomainObjectBase"/>
/// </summary>
public static class DomainObjectExtensionMethods
{
    /// <summary>
    /// Returns a flags on if a <paramref name="domainObjectBase"/> should be disabled.
    /// </summary>
    /// <param name="domainObjectBase">The domain object to check.</param>
    /// <returns><c>true</c> if Area is an instance area or a template area when product type is QS, <c>false</c> otherwise.</returns>
    public static bool ShouldDisableArea(this DomainObjectBase domainObjectBase)
    {
        // Any non-Area object returns false. The product type is read from global configuration on
        // every call.
        return domainObjectBase is Area area
            && (area.IsInstanceArea || (area.IsTemplateArea && GulliverConfiguration.Instance.ProductType == ProductType.QS));
    }
}
