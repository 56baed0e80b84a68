/*
 * Fallback adapter for objects with no dedicated adapter. It returns every marked property of the
 * object as found, with no product type added and no filtering, and a null object yields an empty
 * dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Adapters;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
    public class CommonPolarisProductTranslatorAdapter : PolarisProductTranslatorAdapterBase
    {
        public override Dictionary<string, string> FetchProperties(DomainObjectBase domainObject)
        {
            if (domainObject == null)
            {
                return new Dictionary<string, string>();
            }

            return PolarisProductTranslatorPropertyExtractor.GetProperties(domainObject);
        }

        /// <summary>
        /// Always a single entry keyed by the object itself, even when its property dictionary is
        /// empty.
        /// </summary>
        public override Dictionary<DomainObjectBase, Dictionary<string, string>> FetchPropertiesBySource(DomainObjectBase domainObject)
        {
            if (domainObject == null)
            {
                return new Dictionary<DomainObjectBase, Dictionary<string, string>>();
            }
            return new Dictionary<DomainObjectBase, Dictionary<string, string>>
            {
                { domainObject, this.FetchProperties(domainObject) }
            };
        }
    }
}
