/*
 * Moves a project database from 1.54.58 to 1.54.59 through one embedded synchronization script and
 * a single progress report after it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_59
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_59 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_59.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_58To1_54_59(IDBConversionInformation sqlConversionInformation)
        {
            //604 Changes for FixTXIDIndex
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_59.projectResourcePathPrefix_ConvertTo1_54_59 + "Synchronization.sql");
            // Directly follows the script, so the single step counted by projectStepCount is
            // reported only after the script call returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
