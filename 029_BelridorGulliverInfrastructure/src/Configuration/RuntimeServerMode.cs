/*
 * Where the runtime server sits; None is 0, the default.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
public enum RuntimeServerMode
{
    None = 0,
    Local = 1,
    Remote = 2
}
}
