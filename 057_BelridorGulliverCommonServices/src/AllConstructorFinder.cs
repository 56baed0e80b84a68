/*
 * Autofac constructor finder that offers every non-static declared constructor, public or not, and
 * caches the list per type in a process-wide dictionary. It throws NoConstructorsFoundException
 * when a type declares none.
 */
namespace Belridor.Gulliver.CommonServices
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Reflection;
    using Autofac.Core.Activators.Reflection;

    public class AllConstructorFinder : IConstructorFinder
    {
        private static readonly ConcurrentDictionary<Type, ConstructorInfo[]> cache =
            new ConcurrentDictionary<Type, ConstructorInfo[]>();

        public ConstructorInfo[] FindConstructors(Type targetType)
        {
            // GetOrAdd may run the factory more than once under a race, but every run yields the
            // same list for the same type.
            var result = cache.GetOrAdd(
                targetType,
                t => t.GetTypeInfo().DeclaredConstructors
                .Where(c => !c.IsStatic)
                .ToArray());

            if (result.Length == 0)
            {
                throw new NoConstructorsFoundException(targetType, this);
            }

            return result;
        }
    }
}
