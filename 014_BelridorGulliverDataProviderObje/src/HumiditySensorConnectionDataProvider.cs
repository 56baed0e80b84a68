/*
 * Turns each HumiditySensorConnection domain object into one HumiditySensorConnectionData record
 * for the systems given to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class HumiditySensorConnectionDataProvider : DataProviderBase
{
    #region Constructor

    public HumiditySensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.HumiditySensorConnection;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// Wraps the untyped object in a one-item list with no type check, so one object always gives
    /// one record.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new HumiditySensorConnectionData(domainObject)];

    #endregion
}
