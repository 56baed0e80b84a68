/*
 * Zone configuration flags, where ZoneExposed is bit 0x1, plus the choices for sorting zones.
 */
using System;

namespace Belridor.Gulliver.Infrastructure
{
    [Flags]
    public enum ZoneConfigurations
    {
        Unknown = 0x0000,
        ZoneExposed = 0x0001,
        // members named by 007, written here; numbers not in the first commit
        Standard = 0x2,
        Leaf = 0x4,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Normal = 0x10
    }

    public enum ZoneSortingPaths
    {
        Default = 0,
        Name,
        ZoneNumber,
        // members named by 007, written here; numbers not in the first commit
        None = 3,
        ReverseMapping = 4
    }
}
