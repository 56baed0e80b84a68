/*
 * Moves a project database from 1.71.50 to 1.71.51 by running one bundled script and then
 * reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_51
    {
        /// <summary>
        /// The trailing dot lets a file name be appended to form the embedded-resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_51 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_51.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_50To1_71_51(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_51 + "NaturalShowStep.sql"
                                                       );

            // Reached only if the script returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
