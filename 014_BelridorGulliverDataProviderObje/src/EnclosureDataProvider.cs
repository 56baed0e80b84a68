/*
 * Turns each Enclosure domain object into one EnclosureData record, passing the target system ids
 * straight to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class EnclosureDataProvider : DataProviderBase
{
    #region Constructor

    public EnclosureDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.Enclosure;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// Wraps the object as it is, one record per object, with no type check here.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) => [new EnclosureData(domainObject)];

    #endregion
}
