/*
 * Strips product properties that do not apply to a given configurable product family, editing the
 * caller's dictionary in place. FilterProperties checks each key through IsPropertyIncluded
 * against a static map from property name to product families. A name absent from the map is kept
 * for every family, and a mapped name is kept only when the current family is in its set.
 */
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Filters
{
    /// <summary>
    /// Filters properties for lamp and lamp infrastructure domain objects before setting them
    /// in the polaris translator properly. If the property is not mapped assume it should
    /// always be included and only filter if it is mapped
    /// </summary>
    public class LampPolarisProductPropertyFilter : IPolarisProductTranslatorPropertyFilter
    {

        /// <inheritdoc/>
        public void FilterProperties(
            ConfigurableProductFamily productFamily, Dictionary<string, string> properties)
        {
            // Keys are copied to a list first because removing entries from a Dictionary while
            // enumerating its live Keys collection throws InvalidOperationException. Example for
            // LightBar with keys Length, LensStyle and Color: Length is dropped because it maps
            // only to LinearFixture, LensStyle is kept because it maps to LightBar, and Color is
            // kept because it is not mapped.
            foreach (string key in properties.Keys.ToList())
            {
                if (!IsPropertyIncluded(productFamily, key))
                {
                    properties.Remove(key);
                }
            }
        }

        /// <summary>
        /// Returns true when the name has no entry in the map or when its family set contains the
        /// given family. The lookup uses the dictionary's default case-sensitive string comparer,
        /// so a key such as "voltage" counts as unmapped and is always kept.
        /// </summary>
        private static bool IsPropertyIncluded(
            ConfigurableProductFamily productFamily, string propertyName)
        {
            // If we can't find a mapping this property is universal to the current DO and therefore 
            // always included - otherwise verify against the list of products in mapping whether
            // the filter should be included
            return !PropertyInclusionMap.TryGetValue(propertyName, out HashSet<ConfigurableProductFamily> productFamilies)
                || productFamilies.Contains(productFamily);
        }

        // Maps specific properties to the product families they are included on. It's okay for a
        // property to not exist in the map; they are assumed to be applicable to all configurable
        // products and therefore not filtered out.
        private static readonly Dictionary<string, HashSet<ConfigurableProductFamily>>
            PropertyInclusionMap = new Dictionary<string, HashSet<ConfigurableProductFamily>>()
        {
            { 
                "LampWattage", 
                new HashSet<ConfigurableProductFamily>() 
                { ConfigurableProductFamily.DualProtocolLamp, ConfigurableProductFamily.DualProtocolLampInfrastructure } 
            },

            { 
                "Length", 
                new HashSet<ConfigurableProductFamily>() 
                { ConfigurableProductFamily.LinearFixture } 
            },

            { 
                "LensStyle", 
                new HashSet<ConfigurableProductFamily>() 
                { ConfigurableProductFamily.LightBar } 
            },

            { 
                "LightBarColor", 
                new HashSet<ConfigurableProductFamily>() 
                { ConfigurableProductFamily.LightBar } 
            },

            { 
                "LoadType", 
                new HashSet<ConfigurableProductFamily>() 
                { ConfigurableProductFamily.DualProtocolLamp, ConfigurableProductFamily.DualProtocolLampInfrastructure, ConfigurableProductFamily.DynaDimLamp, ConfigurableProductFamily.DynaDimLampInfrastructure } 
            },

            { 
                "Voltage", 
                new HashSet<ConfigurableProductFamily>() 
                { ConfigurableProductFamily.DualProtocolLamp, ConfigurableProductFamily.DualProtocolLampInfrastructure, ConfigurableProductFamily.DynaDimLamp, ConfigurableProductFamily.DynaDimLampInfrastructure } 
            },
        };
    }
}
