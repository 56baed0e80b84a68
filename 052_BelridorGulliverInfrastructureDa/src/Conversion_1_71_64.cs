/*
 * Moves a project from 1.71.63 to 1.71.64 by running three bundled update scripts strictly in the
 * listed order. A finished step is reported to the version manager after each script, giving three
 * progress reports in all.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_64
    {
        /// <summary>
        /// Each script name is appended to this dot-terminated prefix to form its embedded-resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_64 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_64.ProjectUpdateScripts.";

        /// <summary>
        /// Three, one per completion call below; adding a script with its own report means raising
        /// this count.
        /// </summary>
        internal const int projectStepCount = 3;

        internal static void PerformProjectConversion1_71_63To1_71_64(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_64 + "ControlStationDeviceUpdate.sql"
                                                       );

            // Reported before the next script starts, so if a later script throws, the steps
            // already finished stay counted.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_64 + "ShadeGroupUpdate.sql"
                                                       );

            // Second of three reports; the last script has not run yet.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_64 + "ShadeSwitchLegUpdate.sql"
                                                       );

            // Final report, reached only when all three scripts have returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
