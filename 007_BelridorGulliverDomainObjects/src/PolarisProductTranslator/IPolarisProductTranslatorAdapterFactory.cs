/*
 * Picks the translator adapter that handles a given domain object.
 */
namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
	public interface IPolarisProductTranslatorAdapterFactory
	{
		IPolarisProductTranslatorAdapter GetAdapter(DomainObjectBase domainObject);
	}
}
