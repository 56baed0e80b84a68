/*
 * Keeps preset assignments whose processor command type is GoToDimmedLevel or GoToRaisedLevel and
 * turns each into one GoToLevelParameterData record, so both level commands share one record type
 * while other command types go to the other PresetAssignment providers.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLevelParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToLevelParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// The command type is read up to twice: a dimmed-level assignment matches on the first test, a
    /// raised-level one only on the second, and anything else fails both.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (
            (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() ==
            AssignmentCommandType.GoToDimmedLevel
            ||
            (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() ==
            AssignmentCommandType.GoToRaisedLevel
        );

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToLevelParameterData(domainObject)];

    #endregion
}
