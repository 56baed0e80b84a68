/*
 * Kinds of debounced request; ConfigurationUpdate is the only one and is 0.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
public enum DebounceRequestType
{
    ConfigurationUpdate = 0,
}
}
