/*
 * Turns each GreenPhyLinkNode domain object into one GreenPhyLinkNodeData record; the record type
 * comes from the DataObject namespace imported here, and system ids go to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class GreenPhyLinkNodeDataProvider : DataProviderBase
{
    #region Constructor

    public GreenPhyLinkNodeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.GreenPhyLinkNode;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// Wraps the object unchanged in a one-item list.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GreenPhyLinkNodeData(domainObject)];

    #endregion
}
