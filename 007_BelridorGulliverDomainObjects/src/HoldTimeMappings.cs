/*
 * Holds two float-keyed hold-time lookup tables and a static, replaceable resolver. GetManager
 * asks whichever resolver is installed, by default a SingletonHoldTimeMappingsResolver, so callers
 * share one instance.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    internal class HoldTimeMappings : IHoldTimeMappings
    {
        public Dictionary<float, Object> HoldTimeMappingHWI { get; } = new Dictionary<float, Object>();
        public Dictionary<float, Object> HoldTimeMappingHWQS { get; } = new Dictionary<float, Object>();

        public static IHoldTimeMappings GetManager()
        {
            return HoldTimeMappingsResolver.ResolveHoldTimeMappings();
        }

        /// <summary>
        /// Replacing this resolver changes what later GetManager calls return; instances already
        /// handed out stay as they are.
        /// </summary>
        public static IHoldTimeMappingsResolver HoldTimeMappingsResolver { get; set; } = new SingletonHoldTimeMappingsResolver();
    }
}
