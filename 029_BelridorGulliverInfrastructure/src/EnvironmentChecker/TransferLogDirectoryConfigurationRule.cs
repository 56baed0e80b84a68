/*
 * Makes sure a transfer-log folder exists whenever network-writer logging is on. Fix does nothing
 * if the logging mode is None, in any letter case, or if the configured folder exists. If it can
 * create the configured folder, that path is kept. Otherwise it creates the default TransferLogs
 * folder under the application data directory and writes that path to the setting. No vital errors
 * are ever reported.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class TransferLogDirectoryConfigurationRule : ConfigurationRule
    {
        public TransferLogDirectoryConfigurationRule(GulliverApplicationId applications)
            : base(applications, false)
        {
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            return new List<string>();
        }

        public override void Fix(string key, string transferLogDirectoryPath)
        {
            string directorySeperator = Path.DirectorySeparatorChar.ToString();
            string defaultDirectoryPath = GulliverCoreConfiguration.Instance.AppDataDirectory + @"TransferLogs" + directorySeperator;

            // The comparison ignores case, so none and NONE also skip the rule.
            if (string.Compare(GulliverConfiguration.Instance.NetworkWriterLoggingMode, "None", true) == 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(transferLogDirectoryPath) && Directory.Exists(transferLogDirectoryPath))
            {
                return;
            }
            else if (!string.IsNullOrEmpty(transferLogDirectoryPath) && !Directory.Exists(transferLogDirectoryPath))
            {
                try
                {
                    // On success the configured path stays in the setting, and the default folder
                    // is not touched.
                    Directory.CreateDirectory(transferLogDirectoryPath);
                    return;
                }
                catch (Exception exception)
                {
                    // A failure is reported and swallowed so the default folder can be used
                    // instead.
                    ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Medium);
                }
            }

            // This is reached for an empty path or a failed creation, and Directory.Exists is
            // false for an empty path. These two calls are not inside a try, so their exceptions
            // reach the caller.
            if (!Directory.Exists(defaultDirectoryPath) || !Directory.Exists(transferLogDirectoryPath))
            {
                Directory.CreateDirectory(defaultDirectoryPath);
            }

            GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, defaultDirectoryPath);
        }
    }
}
