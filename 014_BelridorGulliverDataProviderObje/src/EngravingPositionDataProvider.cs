/*
 * Turns each EngravingPosition domain object into one EngravingPositionData record, leaving the
 * system ids to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class EngravingPositionDataProvider : DataProviderBase
{
    #region Constructor

    public EngravingPositionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.EngravingPosition;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// The untyped domain object goes straight to the record, so this always returns a single-item
    /// list.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new EngravingPositionData(domainObject)];

    #endregion
}
