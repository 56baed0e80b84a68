/*
 * Exposes one read-only, nullable 16-bit light level threshold; null means no value is set.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IRuntimeHyperionOverrideSettings
    {
        /// <summary>
        /// The value through which the loads are controlled
        /// </summary>
        UInt16? ActualLightLevelThreshold { get; }
    }
}
