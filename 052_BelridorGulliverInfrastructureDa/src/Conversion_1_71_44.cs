/*
 * Moves a project database from 1.71.43 to 1.71.44 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_44
    {
        /// <summary>
        /// The trailing dot lets a script file name be appended directly to form the
        /// embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_44 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_44.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_43To1_71_44(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_44 + "Synchronization.sql"
                                                       );

            // Runs after the script returns, so progress moves only once the script has finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
