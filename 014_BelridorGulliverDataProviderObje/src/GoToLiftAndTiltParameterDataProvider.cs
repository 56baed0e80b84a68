/*
 * Keeps preset assignments whose processor command type is GoToLiftAndTiltLevel and turns each
 * into one GoToLiftAndTiltParameterData record; the same PresetAssignment source feeds the other
 * GoTo providers, which each match a different command type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToLiftAndTiltParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToLiftAndTiltParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion
    
    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Base rule first; the short-circuit means the PresetAssignment cast is reached only for
    /// objects the base accepts.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.GoToLiftAndTiltLevel;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToLiftAndTiltParameterData(domainObject)];

    #endregion
}
