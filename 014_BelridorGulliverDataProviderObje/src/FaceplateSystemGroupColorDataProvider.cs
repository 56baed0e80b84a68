/*
 * Turns each FaceplateSystemGroupColor domain object into one FaceplateSystemGroupColorData
 * record, passing the system ids to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class FaceplateSystemGroupColorDataProvider : DataProviderBase
{
    #region Constructor

    public FaceplateSystemGroupColorDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.FaceplateSystemGroupColor;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// The object is wrapped unchanged in a one-item list, so each source object yields exactly one
    /// record.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new FaceplateSystemGroupColorData(domainObject)];

    #endregion
}
