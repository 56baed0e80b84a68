/*
 * Moves a project database from 1.71.56 to 1.71.57 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_57
    {
        /// <summary>
        /// Script names are appended to this dot-terminated prefix to build embedded-resource
        /// names.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_57 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_57.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_56To1_71_57(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_57 + "Synchronization.sql"
                                                       );

            // Reached only after the script returns without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
