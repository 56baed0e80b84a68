/*
 * Turns each Fixture domain object into one FixtureData record for the systems given to the base
 * class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class FixtureDataProvider : DataProviderBase
{
    #region Constructor
    
    public FixtureDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.Fixture;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// Wraps the object unchanged, so one source object always gives one record.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new FixtureData(domainObject)];

    #endregion
}
