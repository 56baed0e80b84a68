/*
 * Moves a project from 1.71.58 to 1.71.59 by running two synchronization scripts in order, each
 * followed by its own completion report to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_59
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_59 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_59.ProjectUpdateScripts.";

        /// <summary>
        /// Two, one per completion call below.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_71_58To1_71_59(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_59 + "Synchronization.sql"
                                                       );

            // Reported before the second script starts, so if that script throws, the first step
            // is already counted and the second is never reported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_59 + "Synchronization2.sql"
                                                       );

            // Closes the second step; Synchronization2.sql always runs after Synchronization.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
