/*
 * Keeps preset assignments whose processor command type is GoToVarLoadState and turns each into
 * one GoToLoadStateParameterData record, one of several providers splitting PresetAssignment
 * objects by command type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLoadStateParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToLoadStateParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Returns false for every command type other than GoToVarLoadState, even when the base check
    /// passes.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.GoToVarLoadState;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToLoadStateParameterData(domainObject)];

    #endregion
}
