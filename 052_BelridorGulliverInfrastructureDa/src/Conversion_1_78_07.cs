/*
 * Takes a project database from 1_78_06 to 1_78_07: the embedded synchronization script runs, then
 * one completed step is reported, agreeing with the declared step count of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_07 package.
    /// </summary>
    internal static class Conversion_1_78_07
    {
        /// <summary>
        /// Project resource path prefix for 1_78_07 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_07.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_07 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_06 to 1_78_07 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_06To1_78_07(IDBConversionInformation sqlConversionInformation)
        {
            // The script's resource name is the class prefix followed by the file name. If this
            // call throws, the method ends before the report.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_07.ProjectUpdateScripts.Synchronization.sql"
                    
                );
            // Runs once per call of the method, and only after the script has returned.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
