/*
 * Supplies the request creator for a given request type T.
 */
using Belridor.Gulliver.Infrastructure.Debouncer;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces
{
	public interface IRequestCreatorFactory
	{
		IRequestCreator<T> GetRequestCreator<T>() where T : IRequest;
	}
}
