/*
 * Keeps preset assignments whose processor command type is SetSystemMode and turns each into one
 * HvacGoToSystemModeParameterData record; like the GoTo providers, it reads every PresetAssignment
 * and splits them by command type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

/// <summary>
/// Provider for the system mode command of HVAC preset assignments.
/// </summary>
public class HvacGoToSystemModeParameterDataProvider : DataProviderBase
{
    #region Constructor

    public HvacGoToSystemModeParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// The base check runs first and short-circuits; an assignment it accepts still passes only
    /// when its command type is SetSystemMode.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

        base.IsObjectToBeWritten(domainObject)
        &&
        (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.SetSystemMode;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new HvacGoToSystemModeParameterData(domainObject)];

    #endregion
}
