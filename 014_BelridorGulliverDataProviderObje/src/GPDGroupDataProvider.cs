/*
 * Turns each GPDGroup domain object into one GPDGroupData record for the systems passed to the
 * base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class GPDGroupDataProvider : DataProviderBase
{
    #region Constructor

    public GPDGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.GPDGroup;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// No filtering or type check; every object handed in gets one record.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GPDGroupData(domainObject)];

    #endregion
}
