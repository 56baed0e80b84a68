/*
 * Turns each ExceptionSchedule domain object into one ExceptionScheduleData record, with the base
 * class handling the target system ids.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class ExceptionScheduleDataProvider : DataProviderBase
{
    #region Constructor

    public ExceptionScheduleDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.ExceptionSchedule;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// This method does no conversion itself; it wraps the object unchanged in a one-item list.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new ExceptionScheduleData(domainObject)];

    #endregion
}
