/*
 * Returns the project database version provider for the configured storage type; only SQLServer
 * has a provider, and every other type yields null, which callers must check.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public static class VersionProviderFactory
    {
        public static IVersionProvider GetProjectDatabaseVersionProvider()
        {
            IVersionProvider versionProvider = null;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                versionProvider
                    = new SQLServerProjectDBVersionProvider();
            }

            return versionProvider;
        }
    }
}
