/*
 * Moves a project database from 1.71.51 to 1.71.52 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_52
    {
        /// <summary>
        /// Dot-terminated so a script file name can be appended to make the embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_52 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_52.ProjectUpdateScripts.";

        /// <summary>
        /// Kept equal to the one completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_51To1_71_52(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_52 + "Synchronization.sql"
                                                       );

            // Runs only once the script has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
