/*
 * Turns each GainGroup domain object into one GainGroupData record, leaving the target system ids
 * to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class GainGroupDataProvider : DataProviderBase
{
    #region Constructor
    
    public GainGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    /// <summary>
    /// Restricts the objects this provider reads to the GainGroup type.
    /// </summary>
    public override ObjectType SourceDomainObjectType => ObjectType.GainGroup;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GainGroupData(domainObject)];

    #endregion
}
