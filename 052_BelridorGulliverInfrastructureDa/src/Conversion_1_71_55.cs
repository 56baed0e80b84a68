/*
 * Moves a project database from 1.71.54 to 1.71.55 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_55
    {
        /// <summary>
        /// Dot-terminated so appending "Synchronization.sql" gives the full embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_55 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_55.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_54To1_71_55(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_55 + "Synchronization.sql"
                                                       );

            // Reached only if the script returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
