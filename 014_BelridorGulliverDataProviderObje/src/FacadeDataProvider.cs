/*
 * Turns each Facade domain object into one FacadeData record for the systems given to the base
 * class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class FacadeDataProvider : DataProviderBase
{
    #region Constructor

    public FacadeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    /// <summary>
    /// Selects which domain objects this provider reads: only those of type Facade.
    /// </summary>
    public override ObjectType SourceDomainObjectType => ObjectType.Facade;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) => [new FacadeData(domainObject)];

    #endregion
}
