/*
 * Takes a project database from 1.54.43 to 1.54.44 with one embedded Synchronization.sql script,
 * followed by one step-completed signal to the version manager.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_44
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_44 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_44.ProjectUpdateScripts.";
        /// <summary>
        /// Set to 1 because the method below reports completion exactly once and has no conditional
        /// or extra stages.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_54_43To1_54_44(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 531
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_44.projectResourcePathPrefix_ConvertTo1_54_44 + "Synchronization.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

    };//Project
}
