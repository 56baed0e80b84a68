/*
 * Internal contract for objects assigned by area: they list their areas and raise events, each
 * carrying one Area, when an area is associated or unassociated.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    internal interface IAreaBasedAssignableObject
    {
        ReadOnlyCollection<Area> GetAssociatedAreas();
        event AreaAssociated AreaAssociatedEvent;
        event AreaUnassociated AreaUnAssociatedEvent;
    }
}
