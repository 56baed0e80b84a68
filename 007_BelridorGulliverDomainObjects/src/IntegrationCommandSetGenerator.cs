/*
 * Base for per-device-type generators that add and remove integration command sets.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract class IntegrationCommandSetGenerator
    {
        internal abstract void CreateIntegrationCommandSet();

        internal abstract void DestroyIntegrationCommandSet();
    }
}
