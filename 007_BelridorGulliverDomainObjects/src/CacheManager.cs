/*
 * Collects domain objects of the requested types from one of two stores. Preference types come
 * from `PreferenceManager`, and all other types come from the shared cache.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class CacheManager : Singleton<CacheManager>
    {
        public static List<IDomainObject> GetAll(ObjectType t)
        {
            List<IDomainObject> list = new List<IDomainObject>();
            if(t.IsPreference())
            {
                var prefs = Singleton<PreferenceManager>.Instance.GetAllObjectsOfType(t);
                // A null result for a preference type gives an empty list rather than an
                // exception.
                if (prefs != null)
                {
                    list.AddRange(prefs);
                }
            }
            else
            {
                list.AddRange(Cache.GetCache().GetAll(t));
            }
            
            return list;
        }

        public static List<IDomainObject> GetAll(List<ObjectType> objectTypes)
        {
            List<IDomainObject> objectTypesToReturn = new List<IDomainObject>();
            // Results are joined in the order of `objectTypes`; listing a type twice returns its
            // objects twice.
            objectTypes.ForEach(type => objectTypesToReturn.AddRange(GetAll(type)));

            return objectTypesToReturn;
        }

        public static List<IDomainObject> GetAllDomainObjects()
        {
            List<IDomainObject> list = new List<IDomainObject>();
            // Cached objects come first, then every preference object.
            list.AddRange(Cache.GetCache().GetAllDomainObjects());
            list.AddRange(Singleton<PreferenceManager>.Instance.GetAll());
            return list;
        }
    }

}
