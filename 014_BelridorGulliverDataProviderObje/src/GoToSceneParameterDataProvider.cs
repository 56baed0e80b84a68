/*
 * Keeps preset assignments whose processor command type is GoToScene and turns each into one
 * GoToSceneParameterData record, one of the providers that split PresetAssignment objects by
 * command type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToSceneParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToSceneParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Narrows the base rule: an assignment the base accepts is still skipped unless its command
    /// type is GoToScene.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.GotoScene;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToSceneParameterData(domainObject)];

    #endregion
}
