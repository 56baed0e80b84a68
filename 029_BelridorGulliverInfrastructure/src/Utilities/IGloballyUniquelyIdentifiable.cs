/*
 * Written for the build: 007's project, areas, zones, devices and control stations declare this
 * interface, and 005 finds domain objects by it, but the first commit declares it nowhere. Its
 * callers import it from this namespace; its one member is the object's Guid, which they read.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>An object known by a Guid across projects and systems.</summary>
    public interface IGloballyUniquelyIdentifiable
    {
        Guid Guid { get; }
    }
}
