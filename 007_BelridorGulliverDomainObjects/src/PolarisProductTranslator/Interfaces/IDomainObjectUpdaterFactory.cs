/*
 * Supplies the domain object updater for a given response type T.
 */
using Belridor.Gulliver.Infrastructure.Debouncer;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces
{
	public interface IDomainObjectUpdaterFactory
	{
		IDomainObjectUpdater<T> GetDomainObjectUpdater<T>() where T : IResponse;
	}
}
