/*
 * Keeps preset assignments whose processor command type counts as a lock-state command and turns
 * each into one GoToLockStateParameterData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLockStateParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToLockStateParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Unlike the single-value checks in the other PresetAssignment providers, the accepted command
    /// types are whatever IsLockStateCommand accepts, not one fixed value.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType().IsLockStateCommand();

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToLockStateParameterData(domainObject)];

    #endregion
}
