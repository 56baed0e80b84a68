/*
 * Tells the monitoring services which configuration file each service type needs, building a full
 * path for Sentry.
 */
using System.IO;
using Belridor.AppMonitorServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Implmentation of IAppMonitorServiceConfigProvider for providing Config Information related to AppMonitorSerivces
    /// </summary>
    public class AppMonitorServiceConfigProvider : IAppMonitorServiceConfigProvider
    {
        /// <summary>
        /// Holds only a file name; it is joined to the application's read-only files folder when
        /// Sentry asks for its configuration.
        /// </summary>
        private const string SentryConfigFileName = "Sentry.Secret";

        /// <summary>
        /// Returns the Config file path based on Service type. Null value means that no config file is required by the applicationi
        /// </summary>
        /// <param name="serviceType">0-Crash Report 1-APP center 2- Sentry</param>
        /// <returns>Returns the config file path based on ServiceType</returns>
        public string GetAppMonitorConfig(AppMonitorServiceType serviceType)
        {
            if (serviceType == AppMonitorServiceType.Sentry)
            {
                return Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, SentryConfigFileName);
            }
            // Every service type other than Sentry ends here, so callers must handle null.
            return null;
        }
    }
}
