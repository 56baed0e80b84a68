/*
 * Marks a response that the debouncer queues and hands on. Absent from the first commit; written from
 * its callers, which read no member of it.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public interface IResponse
    {
    }
}
