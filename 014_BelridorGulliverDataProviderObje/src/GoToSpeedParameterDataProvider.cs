/*
 * Keeps preset assignments whose processor command type is GoToSpeed and turns each into one
 * GoToSpeedParameterData record. Like the other GoTo providers it reads every PresetAssignment and
 * filters by command type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToSpeedParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToSpeedParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Only an exact GoToSpeed match passes, and only after the base check succeeds.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.GotoSpeed;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToSpeedParameterData(domainObject)];

    #endregion
}
