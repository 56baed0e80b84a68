/*
 * Turns each GlobalPreference domain object into one GlobalPreferenceData record, passing the
 * target system ids to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class GlobalPreferenceDataProvider : DataProviderBase
{
    #region Constructor
    
    public GlobalPreferenceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.GlobalPreference;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// Each preference object becomes exactly one record; the object is passed in unchanged.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GlobalPreferenceData(domainObject)];

    #endregion
}
