/*
 * Supplies records for execution-action objects, creating one AcpmExecutionActionData per object
 * that passes the base class filter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AcpmExecutionActionDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.AcpmExecutionAction;

	public AcpmExecutionActionDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AcpmExecutionActionData(domainObject)
		};
	}
}
