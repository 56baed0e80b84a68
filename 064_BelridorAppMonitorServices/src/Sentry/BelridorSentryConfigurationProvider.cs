/*
 * Builds the Sentry settings: the environment from the feature flag, the DSN read from a JSON
 * file, and the application data directory as the cache location. Read errors go to the supplied
 * handler instead of being thrown, and leave the DSN empty, which makes the crash reporter skip
 * SDK initialization.
 */
using Belridor.AppMonitorServices;
using Belridor.AppMonitorServices.Sentry;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace Belridor.AppMonitorServices.Sentry
{
    internal class BelridorSentryConfigurationProvider
    {
        private const string DSNKey = "Dsn";
        /// <summary>
        /// Receives file and parse errors from GetDSN. It may be null, in which case the errors are
        /// dropped silently.
        /// </summary>
        private event EventHandler<Exception> ExceptionHandler;

        public BelridorSentryConfigurationProvider(EventHandler<Exception> exceptionHandler)
        {
            ExceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Session tracking is always on; only the DSN depends on the file.
        /// </summary>
        public BelridorSentryConfigurations GetConfigurations(string configFilePath)
        {
            var env = Utility.GetEnvironment();
            var dsn = GetDSN(configFilePath);
            var cacheDirectoryPath = GetCacheDirectoryPath();

            return new BelridorSentryConfigurations()
            {
                Environment = env,
                DSN = dsn,
                CacheDirectoryPath = cacheDirectoryPath,
                AutoSessionTracking = true
            };
        }

        /// <summary>
        /// Reads the top-level "Dsn" string from the file. A missing file is turned into a
        /// FileNotFoundException so that it takes the same path as a parse failure: the handler is
        /// notified and "" is returned. A missing key also yields "", but without notifying the
        /// handler.
        /// </summary>
        private string GetDSN(string configFilePath)
        {
            try
            {
                if (File.Exists(configFilePath))
                {
                    JObject jsonObj = JObject.Parse(File.ReadAllText(configFilePath));
                    return jsonObj.Value<string>(DSNKey) ?? string.Empty;
                }

                throw new FileNotFoundException(configFilePath);
            }
            catch (Exception exception)
            {
                ExceptionHandler?.Invoke(this, exception);
                return string.Empty;
            }
        }

        private static string GetCacheDirectoryPath()
        {
            return GulliverCoreConfiguration.Instance.AppDataDirectory;
        }
    }

    /// <summary>
    /// Plain settings bag copied into the Sentry SDK options during Init.
    /// </summary>
    internal class BelridorSentryConfigurations
    {
        public string DSN { get; set; }
        public string Environment { get; set; }
        public string CacheDirectoryPath { get; set; }
        public bool AutoSessionTracking { get; set; }
    }
}
