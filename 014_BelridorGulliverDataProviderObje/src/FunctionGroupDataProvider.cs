/*
 * Turns each TouchscreenFunctionGroup domain object into one FunctionGroupData record, with the base class
 * holding the target system ids.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class FunctionGroupDataProvider : DataProviderBase
{
    #region Constructor
    
    public FunctionGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.TouchscreenFunctionGroup;

    #endregion

    #region Data Providers Data Members

    /// <summary>
    /// Wraps the untyped object in a one-item list with no filtering.
    /// </summary>
    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new FunctionGroupData(domainObject)];

    #endregion
}
