/*
 * Supplies records for delay-action parameter objects, creating one AcpmDelayActionData per object
 * that passes the base class filter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AcpmDelayActionDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.AcpmDelayActionParameter;

	public AcpmDelayActionDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AcpmDelayActionData(domainObject)
		};
	}
}
