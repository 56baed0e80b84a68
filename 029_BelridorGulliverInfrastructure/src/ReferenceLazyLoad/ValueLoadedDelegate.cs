/*
 * Parameterless void handler type; it carries no loaded value itself.
 */
namespace Belridor.Gulliver.Infrastructure.ReferenceLazyLoad
{
    public delegate void ValueLoadedEventHandler();
}
