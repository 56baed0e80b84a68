/*
 * Collects product properties for smart lamps and switch-leg fixture assignments, including the
 * properties of the assigned fixture. FetchProperties merges object and fixture into one
 * dictionary, adds the product type, then hands it to the property filter that the container wires
 * to this adapter. FetchPropertiesBySource keeps the two sources apart and neither augments nor
 * filters them. Any other object type, or null, gives an empty result.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Adapters;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
    [BelridorLogging]
    public class LampPolarisProductTranslatorAdapter : PolarisProductTranslatorAdapterBase
    {
        private IPolarisProductTranslatorPropertyFilter propertyFilter;
        public LampPolarisProductTranslatorAdapter(IPolarisProductTranslatorPropertyFilter filter)
        {
            this.propertyFilter = filter;
        }

        private static ILogger<LampPolarisProductTranslatorAdapter> Log
        {
            get
            {
                return BelridorLogging<LampPolarisProductTranslatorAdapter>.Log;
            }
        }

        /// <summary>
        /// Both accepted types expose AssignedFixture; any other type yields null.
        /// </summary>
        private Fixture? GetFixture(DomainObjectBase domainObject)
        {
            return domainObject switch
            {
                SmartLamp s => s.AssignedFixture,
                SwitchLegFixtureAssignment sw => sw.AssignedFixture,
                _ => null
            };
        }

        /// <summary>
        /// The object's own values win: on a key clash TryAdd keeps the existing entry and the
        /// clash is logged. Example: lamp keys A and B with fixture keys B and C give A, B from the
        /// lamp and C from the fixture, with one log line for B.
        /// </summary>
        private void AddFixtureProperties(Fixture fixture, Dictionary<string, string> properties)
        {
            foreach (var (key, value) in PolarisProductTranslatorPropertyExtractor.GetProperties(fixture))
            {
                if (!properties.TryAdd(key, value))
                {
                    Log.LogInformation("Duplicate key '{Key}' found when adding fixture properties; keeping original value", key);
                }
            }
        }

        public override Dictionary<string, string> FetchProperties(DomainObjectBase domainObject)
        {

            if (domainObject is not (SmartLamp or SwitchLegFixtureAssignment))
            {
                return new Dictionary<string, string>();
            }

            var properties = PolarisProductTranslatorPropertyExtractor.GetProperties(domainObject);

            var fixture = GetFixture(domainObject);
            if (fixture != null)
            {
                AddFixtureProperties(fixture, properties);
            }

            // Throws if a marked property of the object or fixture is already named ProductType.
            PolarisProductTranslatorPropertyAugmentor.AddProductTypeToProperties(properties);
            // The dictionary returned is the same one passed to the filter, which is chosen by the
            // object's configurable product family.
            propertyFilter.FilterProperties(((IConfigurableProduct)domainObject).ConfigurableProductFamily, properties);
            return properties;
        }

        public override Dictionary<DomainObjectBase, Dictionary<string, string>> FetchPropertiesBySource(DomainObjectBase domainObject)
        {
            var result = new Dictionary<DomainObjectBase, Dictionary<string, string>>();

            if (domainObject is not (SmartLamp or SwitchLegFixtureAssignment))
            {
                return result;
            }

            var properties = PolarisProductTranslatorPropertyExtractor.GetProperties(domainObject);
            // Sources with no marked properties are left out, so the result may hold zero, one or
            // two entries.
            if (properties.Count > 0)
                result[domainObject] = properties;

            var fixture = GetFixture(domainObject);
            if (fixture != null)
            {
                var fixtureProperties = PolarisProductTranslatorPropertyExtractor.GetProperties(fixture);
                if (fixtureProperties.Count > 0)
                    result[fixture] = fixtureProperties;
            }			

            return result;
        }		
    }
}
