/*
 * Hands out the packaged configuration when the process runs as a Windows package, otherwise the
 * classic one. It keeps a single instance of each, so cached settings persist between calls.
 */
namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    public class GulliverConfigurationResolver : IGulliverConfigurationResolver
    {
        readonly GulliverCoreConfiguration gulliverConfiguration = new GulliverCoreConfiguration();
        readonly MSIXGulliverConfiguration gulliverConfigurationForMSIX = new MSIXGulliverConfiguration();
        public IGulliverCoreConfiguration ResolveGulliverConfiguration()
        {
            if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
                return gulliverConfigurationForMSIX;

            return gulliverConfiguration;
        }
    }
}
