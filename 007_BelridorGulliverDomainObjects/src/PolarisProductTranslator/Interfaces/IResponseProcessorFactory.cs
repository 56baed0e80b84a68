/*
 * Supplies the response processor for a given response type T.
 */
using Belridor.Gulliver.Infrastructure.Debouncer;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Interfaces
{
	public interface IResponseProcessorFactory
	{
		IResponseProcessor<T> GetResponseProcessor<T>() where T : IResponse;
	}
}
