/*
 * Supplies records for condition objects, creating one AcpmConditionData per object that passes
 * the base class filter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AcpmConditionDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.AcpmCondition;

	public AcpmConditionDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AcpmConditionData(domainObject)
		};
	}
}
