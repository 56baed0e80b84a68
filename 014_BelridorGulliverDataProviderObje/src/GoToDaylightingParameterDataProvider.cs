/*
 * Keeps preset assignments whose processor command type is EnableDisableDaylighting and turns each
 * into one GoToDaylightingParameterData record. Several PresetAssignment providers each keep a
 * different command type, so this filter picks which parameter record an assignment gets.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects;

public class GoToDaylightingParameterDataProvider : DataProviderBase
{
    #region Constructor

    public GoToDaylightingParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

    #endregion

    #region Initialisation

    /// <summary>
    /// The base check runs first and &amp;&amp; short-circuits, so the command type is only read
    /// for objects the base accepts.
    /// </summary>
    protected override bool IsObjectToBeWritten(IDomainObject domainObject) =>

    base.IsObjectToBeWritten(domainObject)
    &&
    (domainObject as PresetAssignment).GetProcessorAssignmentCommandType() == AssignmentCommandType.EnableDisableDaylighting;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject) =>

        [new GoToDaylightingParameterData(domainObject)];

    #endregion
}
