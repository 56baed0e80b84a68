/*
 * Supplies records for the preset assignments whose processor command is
 * AdjustRuntimeHighEndTrimWithGoToLevelCCI, creating one parameter record for each such
 * assignment.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AdjustRuntimeHighEndTrimWithGoToLevelParameterDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.PresetAssignment;

	public AdjustRuntimeHighEndTrimWithGoToLevelParameterDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	/// <summary>
	/// The base check runs first, so deleted or non-transferable assignments are rejected before
	/// the command type is read. Assignments with any other command type are left out.
	/// </summary>
	protected override bool IsObjectToBeWritten(IDomainObject domainObject)
	{
		if (base.IsObjectToBeWritten(domainObject))
		{
			return ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.AdjustRuntimeHighEndTrimWithGoToLevelCCI;
		}
		return false;
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AdjustRuntimeHighEndTrimWithGoToLevelParameterData(domainObject)
		};
	}
}
