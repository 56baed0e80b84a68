/*
 * Moves a project database from 1.71.46 to 1.71.47 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_47
    {
        /// <summary>
        /// Dot-terminated so a script file name can be appended to make the embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_47 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_47.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_46To1_71_47(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_47 + "Synchronization.sql"
                                                       );

            // Reached only after the script returns without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
