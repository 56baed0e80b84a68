/*
 * Lets Autofac use every non-static declared constructor, private and internal ones included.
 * Results are cached per type. A type without any such constructor throws
 * NoConstructorsFoundException on every lookup, including later lookups of its cached empty array.
 */
using Autofac.Core.Activators.Reflection;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public class AllConstructorFinder : IConstructorFinder
    {
        public ConstructorInfo[] FindConstructors(Type targetType)
        {
            var result = cache.GetOrAdd(
                targetType,
                t => t.GetTypeInfo().DeclaredConstructors.Where(c => !c.IsStatic).ToArray()
                );
            if (result.Length > 0) return result;

            throw new NoConstructorsFoundException(targetType, this);
        }

        private static readonly ConcurrentDictionary<Type, ConstructorInfo[]> cache = new ConcurrentDictionary<Type, ConstructorInfo[]>();
    }
}
