/*
 * Lists the ProductType values that count as design-tool products and whose feature flag is
 * enabled.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// Utility class for Infrastructure layer
/// </summary>
public static class InfrastructureUtilities
{
    /// <summary>
    /// Gets the available design tool products.
    /// </summary>
    /// <returns></returns>
    public static IEnumerable<ProductType> GetAvailableDesignToolProducts()
    {
        // The filter is deferred, so both checks run again each time the result is enumerated.
        return Enum.GetValues(typeof(ProductType)).OfType<ProductType>().Where(type => type.IsDesignToolProduct() && type.IsFeatureFlagEnabled());
    }
}
