/*
 * Supplies records for range-based condition objects, creating one AcpmRangeBasedConditionData per
 * object that passes the base class filter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class AcpmRangeBasedConditionDataProvider : DataProviderBase
{
	public override ObjectType SourceDomainObjectType => ObjectType.AcpmRangeBasedCondition;

	public AcpmRangeBasedConditionDataProvider(IEnumerable<uint> systemIds)
		: base(systemIds)
	{
	}

	protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
	{
		return new List<IDataObject>
		{
			new AcpmRangeBasedConditionData(domainObject)
		};
	}
}
