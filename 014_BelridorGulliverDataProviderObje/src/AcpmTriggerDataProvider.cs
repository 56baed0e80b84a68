/*
 * Supplies records for trigger objects, creating one AcpmTriggerData per object that passes the
 * base class filter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AcpmTriggerDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.Trigger;

	public AcpmTriggerDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AcpmTriggerData(domainObject)
		};
	}
}
