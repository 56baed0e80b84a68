/*
 * Moves a project database from 1.71.53 to 1.71.54 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_54
    {
        /// <summary>
        /// The trailing dot lets a file name be appended to form the embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_54 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_54.ProjectUpdateScripts.";

        /// <summary>
        /// Kept equal to the number of completion calls below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_53To1_71_54(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_54 + "Synchronization.sql"
                                                       );

            // Progress moves only after the script has finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
