/*
 * Base for data providers that draw on several domain object types at once rather than one.
 * Derived classes list the types in SourceDomainObjectTypes. This class loads each of those types
 * into the cache and reads all objects of those types back as one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public abstract class DataProviderListBase : DataProviderBase, IDomainObjectListDataProvider
    {
        protected DataProviderListBase(IEnumerable<UInt32> systemIds)
            : base(systemIds)
        {

        }

        /// <summary>
        /// Returns NOT_SPECIFIED because the single-type property does not apply; the
        /// SourceDomainObjectTypes list takes its place.
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.NOT_SPECIFIED;
            }
        }

        public abstract List<ObjectType> SourceDomainObjectTypes { get; }

        /// <summary>
        /// Gets the data from cache
        /// </summary>
        protected override List<IDomainObject> GetAllDomainObjectsFromCache()
        {
            return CacheManager.GetAll(SourceDomainObjectTypes).ToList();
        }

        protected override void GetAllObjectsOfType()
        {
            // Loads each listed type only when it is not already present in the cache.
            SourceDomainObjectTypes.ForEach((ObjectType sourceObjectType) =>
            {
                CacheLoader.LoadObjectsInIfNotPresents(sourceObjectType);
            });
        }


    }
}
