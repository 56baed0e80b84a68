/*
 * Ranks debounced work: High is 1 and Low is 3; no member is 0.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
public enum DebouncePriority
{
    High = 1,
    Medium = 2,
    Low = 3,
}
}
