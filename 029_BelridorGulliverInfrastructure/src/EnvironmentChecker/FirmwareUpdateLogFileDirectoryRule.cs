/*
 * Repairs the firmware-update log folder setting at startup, but only when the
 * LogDeviceFirmwareUpdate app setting parses as true. It never reports vital errors, so all the
 * work is in Fix. Fix keeps a configured folder that already exists. In every other case it tries
 * to create the configured folder if one was named and keeps it when that succeeds; otherwise it
 * creates the default folder under the application data directory if needed and writes the
 * default path into the setting. Directory
 * failures go to ExceptionProcessor at medium severity instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class FirmwareUpdateLogFileDirectoryRule : ConfigurationRule
    {
        public FirmwareUpdateLogFileDirectoryRule(GulliverApplicationId applications)
            : base(applications, false)
        {
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            return new List<string>();
        }

        public override void Fix(string key, string firmwareUpdateLogDirectoryPath)
        {
            // bool.TryParse accepts only true or false, case-insensitively, and yields false
            // otherwise, so a malformed or missing switch setting leaves logging disabled.
            bool isFirmwareUpdateLoggingEnabled;
            bool.TryParse(GulliverConfiguration.Instance.GetAppSettingKeyValue(logDeviceFirmwareUpdateKey), out isFirmwareUpdateLoggingEnabled);

            if (isFirmwareUpdateLoggingEnabled)
            {
                string directorySeperator = Path.DirectorySeparatorChar.ToString();
                // The default path is the application data directory followed by FirmwareLogs and
                // a trailing separator character.
                string defaultDirectoryPath = GulliverCoreConfiguration.Instance.AppDataDirectory + @"FirmwareLogs" + directorySeperator;

                // A configured folder that already exists is accepted as is, and the setting is
                // left untouched.
                if (!string.IsNullOrEmpty(firmwareUpdateLogDirectoryPath) && Directory.Exists(firmwareUpdateLogDirectoryPath))
                {
                    return;
                }
                else if (!string.IsNullOrEmpty(firmwareUpdateLogDirectoryPath) && !Directory.Exists(firmwareUpdateLogDirectoryPath))
                {
                    try
                    {
                        // A creation failure is reported and swallowed, so the steps below still
                        // run.
                        Directory.CreateDirectory(firmwareUpdateLogDirectoryPath);
                        return;
                    }
                    catch (Exception exception)
                    {
                        ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Medium);
                    }
                }

                try
                {
                    // Directory.Exists returns false for an empty path, so an empty setting always
                    // leads to creating the default folder. CreateDirectory returns normally if
                    // the folder already exists.
                    if (!Directory.Exists(defaultDirectoryPath) || !Directory.Exists(firmwareUpdateLogDirectoryPath))
                    {
                        Directory.CreateDirectory(defaultDirectoryPath);
                    }

                    GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, defaultDirectoryPath);
                }
                catch (Exception exception)
                {
                    ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Medium);
                }
            }
        }

        /// <summary>
        /// This is the name of the app setting that turns firmware-update logging on. It is public
        /// and static but not readonly, so it can be reassigned from outside.
        /// </summary>
        public static string logDeviceFirmwareUpdateKey = "LogDeviceFirmwareUpdate";
    }
}
