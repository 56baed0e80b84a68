/*
 * Gives an object a settable Guid identity that sits alongside its uint id.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public interface IMyProjectsUniquelyIdentifiable
    {
        Guid MyProjectsGuid { get; set; }
    }
}
