/*
 * Keeps only preset assignments whose processor command type is Flash and turns each into one
 * GoToFlashParameterData record; the other PresetAssignment providers match different command
 * types.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToFlashParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToFlashParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Both conditions must hold; an assignment the base rejects is never cast or asked for its
    /// command type.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.Flash;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToFlashParameterData(domainObject)];

    #endregion
}
