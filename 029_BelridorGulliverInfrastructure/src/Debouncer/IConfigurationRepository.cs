/*
 * Returns the DebouncerKey of every configuration still pending, as an enumerable sequence.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public interface IConfigurationRepository<out TRequest> where TRequest : IRequest
    {
        IEnumerable<DebouncerKey> GetPendingConfigurations();
    }
}
