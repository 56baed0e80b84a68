/*
 * Moves a project database from 1.71.59 to 1.71.60 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_60
    {
        /// <summary>
        /// The trailing dot lets a file name be appended to form the embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_60 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_60.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_59To1_71_60(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_60 + "Synchronization.sql"
                                                       );

            // Reached only if the script returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
