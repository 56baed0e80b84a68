/*
 * Turns each HvacDailySchedule domain object into one HvacDailyScheduleData record, with the base
 * class holding the target system ids.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class HvacDailyScheduleDataProvider : DataProviderBase
{
    #region Constructor

    public HvacDailyScheduleDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.HvacDailySchedule;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// The schedule object passes unchanged into the record; this method does no conversion of its
    /// own.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new HvacDailyScheduleData(domainObject)];

    #endregion
}
