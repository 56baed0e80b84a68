/*
 * Holds a link node's address on its link, the link it is assigned to, its serial-number state and
 * its sort order, all set once in the constructor.
 */
using System.Data.Common;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

internal class LinkNodeData
{
    #region Constructors

    internal LinkNodeData(uint? addressOnLink, Link linkAssignedTo, SerialNumberState serialNumberState, int sortOrder)
    {
        AddressOnLink = addressOnLink;
        LinkAssignedTo = linkAssignedTo;
        SerialNumberState = serialNumberState;
        SortOrder = sortOrder;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Nullable, so a node can be recorded with no address.
    /// </summary>
    internal uint? AddressOnLink { get; private set; }
    internal Link LinkAssignedTo { get; private set; }
    internal SerialNumberState SerialNumberState { get; private set; }
    /// <summary>
    /// Virtual, so derived data classes can report another object type; here it is always LinkNode.
    /// </summary>
    internal virtual ObjectType ObjectType { get { return ObjectType.LinkNode; } }

    internal int SortOrder { get; private set; }

    #endregion
}
