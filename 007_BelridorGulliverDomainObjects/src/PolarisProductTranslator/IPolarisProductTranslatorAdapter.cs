/*
 * Contract for a translator adapter: it reads a domain object's properties as string maps,
 * optionally grouped by source object, and writes configured values back.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
	public interface IPolarisProductTranslatorAdapter
	{
		Dictionary<string, string> FetchProperties(DomainObjectBase domainObject);

		Dictionary<DomainObjectBase, Dictionary<string, string>> FetchPropertiesBySource(DomainObjectBase domainObject);

		void SetPropertiesFromTranslatorResponse(DomainObjectBase domainObject, Dictionary<string, string> configuredProperties);
	}
}
