/*
 * Graphical object that knows the domain object it draws, either untyped or as a chosen
 * ProjectDomainObjectBase subtype. It also gives its connection info and its associated template
 * objects.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a graphical domain specialization of IGraphicalObject and provides mechanism
    /// to access the domain object being represented by it
    /// </summary>
    public interface IGraphicalDomainObject : IGraphicalObject
    {
        ProjectDomainObjectBase GetAssociatedDomainObject();

        T GetAssociatedDomainObject<T>() where T: ProjectDomainObjectBase;
        ConnectionInfo ConnectionInfo { get; }
        IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate();
    }
}
