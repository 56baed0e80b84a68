/*
 * Keeps preset assignments whose processor command type is GoToShadeLevelWithSpeed and turns each
 * into one GoToShadeLevelWithSpeedParameterData record; other command types on the same
 * PresetAssignment source are matched by other providers.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToShadeLevelWithSpeedParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToShadeLevelWithSpeedParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Both conditions are needed; the command type is read only for objects that already pass the
    /// base check.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

    base.IsObjectToBeWritten(domainObject)
    &&
    (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.GoToShadeLevelWithSpeed;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToShadeLevelWithSpeedParameterData(domainObject)];

    #endregion
}
