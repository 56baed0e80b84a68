/*
 * Moves a project from 1.71.49 to 1.71.50 by running two bundled scripts back to back and
 * reporting them together as one finished step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_50
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_50 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_50.ProjectUpdateScripts.";

        /// <summary>
        /// One, because both scripts share the single completion call below.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_49To1_71_50(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_50 + "OblaniaLightLevel.sql"
                                                       );

            // Starts only after the first script returns; if that one throws, this script and the
            // completion report are both skipped.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, 
                                                        projectResourcePathPrefix_ConvertTo1_71_50 + "DeviceEmitterProperties.sql"
                                                       );


            // A single report for the pair, so progress does not move between the two scripts.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
