/*
 * Supplies records for conditional-action objects, creating one AcpmConditionalActionData per
 * object that passes the base class filter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AcpmConditionalActionDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.AcpmConditionalAction;

	public AcpmConditionalActionDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AcpmConditionalActionData(domainObject)
		};
	}
}
