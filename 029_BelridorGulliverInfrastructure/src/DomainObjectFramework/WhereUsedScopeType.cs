using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Flags enumeration for controlling scope of where used information.
    /// </summary>
    [Flags]
    public enum WhereUsedScopeType
    {
        /// <summary>
        /// Don't look anywhere - specifies no options
        /// </summary>
        None = 0,
        /// <summary>
        /// Only look locally
        /// </summary>
        LocalOnly = 1,
        /// <summary>
        /// Only look globally
        /// </summary>
        GlobalOnly = 2,
        /// <summary>
        /// Look locally AND globally - this is a binary combination of
        /// LocalOnly and GlobalOnly.
        /// </summary>
        LocalAndGlobal = 3,
        // members named by 007, written here; numbers not in the first commit
        OneLevel = 4,
        Global = 8
    }
}
