/*
 * Keeps preset assignments whose processor command type is GoToPrimaryAndSecondaryLevels and turns
 * each into one GoToPrimaryAndSecondaryLevelsParameterData record; it reads the same
 * PresetAssignment objects as the other GoTo providers but matches a different command type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToPrimaryAndSecondaryLevelsParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToPrimaryAndSecondaryLevelsParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// Passes only when the base check holds and the command type matches; the cast is reached only
    /// after the base check succeeds.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

    base.IsObjectToBeWritten(domainObject)
    &&
    (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() ==
    AssignmentCommandType.GoToPrimaryAndSecondaryLevels;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToPrimaryAndSecondaryLevelsParameterData(domainObject)];

    #endregion
}
