using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines device type
    /// </summary>
    [Flags]
    public enum ProductTypes
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 1,
        /// <summary>
        /// BallastsAndDrivers
        /// </summary>
        BallastsAndDrivers = 2,
        /// <summary>
        /// Shades
        /// </summary>
        Shades = 4,
        /// <summary>
        /// System
        /// </summary>
        System = 8,
        /// <summary>
        /// NonSystem
        /// </summary>
        NonSystem = 16,
        /// <summary>
        /// BelridorFixtures
        /// </summary>
        BelridorFixtures = 32,
        /// <summary>
        /// IvaloFixtures
        /// </summary>
        IvaloFixtures = 64,

        /// <summary>
        /// Embedded Ecosystem Fixtures.
        /// </summary>
        EcosystemEmbeddedFixtures = 128,
        // members named by 007, written here; numbers not in the first commit
        Quantum = 256
    }
}
