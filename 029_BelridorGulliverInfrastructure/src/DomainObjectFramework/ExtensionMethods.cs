/*
 * IsAny returns true when target equals any option under default equality, and false when no
 * options are given.
 */
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class ExtensionMethods
    {
        public static bool IsAny<T>(this T target, params T[] options)
        {
            return options.Contains(target);
        }
    }
}
