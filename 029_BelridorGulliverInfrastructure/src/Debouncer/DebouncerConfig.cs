/*
 * Holds how many sends may run at once and how many exhausted-retry failures open the circuit
 * breaker.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public record DebouncerConfig(int MaxConcurrentRequests, int CircuitBreakerThreshold);
}
