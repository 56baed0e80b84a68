/*
 * Moves a project database from 1.71.42 to 1.71.43 by running one bundled synchronization script
 * and then reporting one finished step to the version manager.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_43
    {
        /// <summary>
        /// Ends in a dot, so appending a file name gives a full embedded-resource name, e.g. this
        /// prefix plus "Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_43 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_43.ProjectUpdateScripts.";

        /// <summary>
        /// Kept equal to the number of completion calls in the method below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_42To1_71_43(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
                                                        projectResourcePathPrefix_ConvertTo1_71_43 + "Synchronization.sql"
                                                       );

            // Reached only if the script returned without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
