/*
 * Keeps preset assignments whose processor command type is GoToSwitchedLevel and turns each into
 * one GoToSwitchedLevelParameterData record; switched level has its own provider apart from the
 * dimmed and raised levels handled by GoToLevelParameterDataProvider.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToSwitchedLevelParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToSwitchedLevelParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// The base check runs first; the short-circuit keeps the cast and command lookup off objects
    /// it rejects.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() ==
        AssignmentCommandType.GotoSwitchedLevel;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToSwitchedLevelParameterData(domainObject)];

    #endregion
}
