/*
 * Records that a database sector-size fix was applied. It checks a machine-wide registry value for
 * "1" and a marker text file in the shared designer folder. If the value is "1" and the file is
 * absent, it logs a monitoring event and then creates the file, so later calls skip the event. Any
 * exception is logged and swallowed, so callers never see a failure.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Win32;
using System;
using System.IO;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The static class to handle windows 11 fix report
    /// </summary>
    [BelridorLogging]
    public static class Windows11FixHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public static void RecordWindows11SectorSizeFix()
        {
            try
            {
                var regKey = "SOFTWARE\\WOW6432Node\\Belridor\\Belridor Designer\\SQLParameterUpdate";
                var belridorCommonFolder = GulliverConfiguration.GetBelridorDesignerCommonFolderPathForAllVersions();
                var filePath = Path.Combine(belridorCommonFolder, "Windows 11 fix notification - Do not Delete.txt");

                if (RegistryHelper.GetValue(RegistryHive.LocalMachine, regKey, "IsParameterAdded") == "1" && !File.Exists(filePath))
                {
                    DaldeVoUtilities.LogAppCenterEvent("Windows 11 Sector Size Fix Applied");
                    // Dispose closes the handle that File.Create opens and leaves an empty file;
                    // the file's presence is the only record checked on later calls.
                    File.Create(filePath).Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in recording Windows 11 Sector Size Fix");
            }
        }
    }
}
