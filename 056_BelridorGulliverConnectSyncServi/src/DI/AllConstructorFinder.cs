/*
 * Lets Autofac see every instance constructor of a type, public or not, and caches the list for
 * each type.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.ConnectSyncService.DI
{
    public class AllConstructorFinder : Autofac.Core.Activators.Reflection.IConstructorFinder
    {
        /// <summary>
        /// Shared by all instances and safe for concurrent use, so each type is reflected over once
        /// per process.
        /// </summary>
        static readonly ConcurrentDictionary<Type, ConstructorInfo[]> cache = new();
        public ConstructorInfo[] FindConstructors(Type targetType)
        {
            var cinfo = cache.GetOrAdd(targetType,
                    t => t.GetTypeInfo().DeclaredConstructors.Where(c => !c.IsStatic).ToArray());

            // A type with only a static constructor yields an empty array, and Autofac's
            // no-constructors exception is thrown.
            if (cinfo.Length == 0) throw new Autofac.Core.Activators.Reflection.NoConstructorsFoundException(targetType, this);
            return cinfo;
        }
    }
}
