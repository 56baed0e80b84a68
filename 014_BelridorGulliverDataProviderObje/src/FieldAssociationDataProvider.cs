/*
 * Turns each IntegrationCommandArgument domain object into one FieldAssociationData record, passing the
 * target system ids to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class FieldAssociationDataProvider : DataProviderBase
{
    #region Constructor
    
    public FieldAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.IntegrationCommandArgument;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// No type check or filter here; every object handed in yields one record in a one-item list.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new FieldAssociationData(domainObject)];

    #endregion
}
