/*
 * Creates one IntegrationIdManager per resolver and returns that same instance on every resolve
 * call.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class SingletonIntegrationIdManagerResolver : IIntegrationIdManagerResolver
    {
        private readonly IIntegrationIdManager integrationIdManager = new IntegrationIdManager();

        public IIntegrationIdManager ResolveIntegrationIdManager()
        {
            return integrationIdManager;
        }
    }
}
