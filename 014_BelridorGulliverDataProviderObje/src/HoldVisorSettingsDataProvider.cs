/*
 * Turns each HoldVisor domain object into one HoldVisorSettingsData record, passing the target
 * system ids to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class HoldVisorSettingsDataProvider : DataProviderBase
{
    #region Constructor

    public HoldVisorSettingsDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    /// <summary>
    /// The source type is HoldVisor, while the record built is HoldVisorSettingsData.
    /// </summary>
    public override ObjectType SourceDomainObjectType => ObjectType.HoldVisor;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new HoldVisorSettingsData(domainObject)];

    #endregion
}
