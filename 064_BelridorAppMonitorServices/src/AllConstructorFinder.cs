/*
 * Autofac constructor finder that returns every instance constructor a type declares, public or
 * not. This lets the container build types with protected or private constructors. Results are
 * cached per type in a static dictionary, shared across all instances of the finder.
 */
using Autofac.Core.Activators.Reflection;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System;

namespace Belridor.AppMonitorServices
{
    public class AllConstructorFinder : IConstructorFinder
    {
        private static readonly ConcurrentDictionary<Type, ConstructorInfo[]> cache =
            new ConcurrentDictionary<Type, ConstructorInfo[]>();

        public ConstructorInfo[] FindConstructors(Type targetType)
        {
            var constructors = cache.GetOrAdd(targetType, t =>
            {
                // DeclaredConstructors includes non-public ones. Static constructors are filtered
                // out because they cannot be invoked for activation.
                return t.GetTypeInfo().DeclaredConstructors.Where(c => !c.IsStatic).ToArray();
            });

            if (constructors.Length != 0)
            {
                return constructors;
            }

            // An empty result is also cached, so each later lookup for that type throws again
            // without reflecting.
            throw new NoConstructorsFoundException(targetType, this);
        }
    }
}
