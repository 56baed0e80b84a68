/*
 * Supplies the core configuration instance to callers that depend on the resolver rather than
 * creating the configuration themselves.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    public interface IGulliverConfigurationResolver
    {
        IGulliverCoreConfiguration ResolveGulliverConfiguration();
    }
}
