/*
 * Keeps preset assignments whose processor command type is GoToVariableState and turns each into
 * one GoToVariableStateParameterData record, with the filter below deciding which PresetAssignment
 * objects this provider takes.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToVariableStateParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToVariableStateParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Returns true only when the base accepts the object and its command type equals
    /// GoToVariableState; all other assignments return false here.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() ==
        AssignmentCommandType.GoToVariableState;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToVariableStateParameterData(domainObject)];

    #endregion
}
