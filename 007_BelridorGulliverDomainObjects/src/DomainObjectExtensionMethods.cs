/*
 * Written here from its caller in BusinessRules/MaxChannelCountOnDMX.cs (DomainObjectExtensionMethods.Fetch<Project>):
 * the first loaded domain object of a type that meets a condition, read from the cache.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal static class DomainObjectExtensionMethods
    {
        /// <summary>
        /// Returns the first cached object of type T that meets the condition, or null when none does.
        /// </summary>
        internal static T Fetch<T>(Func<T, bool> predicate) where T : class, IDomainObject
        {
            return Cache.GetCache().GetAllDomainObjects().OfType<T>().FirstOrDefault(predicate);
        }
    }
}
