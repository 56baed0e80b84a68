/*
 * Turns the domain object named by a debouncer key into a configure request. It reads the object
 * from the cache, skips deleted or non-configurable ones, gets the object's properties from the
 * adapter manager and packs them with the product family id. Every unusable case yields null,
 * which the executor logs and treats as no request.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests
{
    /// <summary>
    /// Given a domain object, creates a request to send to the Translator API using a
    /// PolarisProductTranslatorAdapterManager if the object type is supported.
    /// </summary>
    [BelridorLogging]
    public class DesignerConfigureRequestCreator : IRequestCreator<DesignerConfigureRequest>
    {
        private IPolarisProductTranslatorAdapterManager adapterManager;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="adapterManager">the adapter manager</param>
        public DesignerConfigureRequestCreator(
            IPolarisProductTranslatorAdapterManager adapterManager)
        {
            this.adapterManager = adapterManager;
        }

        /// <inheritdoc/>
        public DesignerConfigureRequest Create(DebouncerKey key)
        {
            DomainObjectBase domainObjectBase = GetDomainObject(key);
            // A null object from the cache and a deleted object both yield null without logging
            // here.
            return domainObjectBase != null && !domainObjectBase.IsDeleted ?
                BuildDesignerConfigureRequest(domainObjectBase) : null;
        }

        private static DomainObjectBase GetDomainObject(DebouncerKey key) =>
                Cache.GetCache().Get(key.ObjectType, key.ObjectId) as DomainObjectBase;

        private DesignerConfigureRequest BuildDesignerConfigureRequest(DomainObjectBase domainObjectBase)
        {
            var configurableProduct = domainObjectBase as IConfigurableProduct;
            if (configurableProduct == null)
            {
                return null;
            }

            var properties = adapterManager.GetProperties(domainObjectBase);
            // A null or empty property set gives no request, since there would be nothing to
            // configure.
            if (properties?.Any() != true)
            {
                Log.LogInformation("ConfiguredProductHelper: No properties found for domain object {ObjectType}", domainObjectBase.ObjectType);
                return null;
            }

            // Each key/value pair becomes one named property, in the order the adapter manager
            // enumerates them.
            var designerTranslatorPropertyList = properties
                .Select(entry => new DesignerTranslatorProperty
                {
                    Name = entry.Key,
                    Value = entry.Value
                })
                .ToList();

            return new DesignerConfigureRequest()
            {
                Properties = designerTranslatorPropertyList,
                ProductFamilyID = (uint)configurableProduct.ConfigurableProductFamily
            };
        }

        private static ILogger<DesignerConfigureRequestCreator> Log => BelridorLogging<DesignerConfigureRequestCreator>.Log;
    }
}
