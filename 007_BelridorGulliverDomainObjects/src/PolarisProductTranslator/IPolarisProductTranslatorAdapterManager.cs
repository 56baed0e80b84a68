/*
 * Returns a domain object's translator properties as a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
	public interface IPolarisProductTranslatorAdapterManager
	{
		Dictionary<string, string> GetProperties(DomainObjectBase domainObjectBase);
	}
}
