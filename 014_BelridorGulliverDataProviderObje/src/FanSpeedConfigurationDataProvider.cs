/*
 * Turns each FanSpeedConfiguration domain object into one FanSpeedConfigurationData record, with
 * system ids handled by the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class FanSpeedConfigurationDataProvider : DataProviderBase
{
    #region Constructor

    public FanSpeedConfigurationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    /// <summary>
    /// Names the single object type this provider reads; the record is built in GetDataObjects
    /// below.
    /// </summary>
    public override ObjectType SourceDomainObjectType => ObjectType.FanConfiguration;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new FanSpeedConfigurationData(domainObject)];

    #endregion
}
