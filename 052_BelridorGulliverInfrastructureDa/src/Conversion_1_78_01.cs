/*
 * Upgrades a project database from 1_78_00 to 1_78_01 in one step by executing the package's
 * embedded synchronization script and then reporting completion. The declared step count of 1
 * matches the single completion report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_01 package.
    /// </summary>
    internal static class Conversion_1_78_01
    {
        /// <summary>
        /// Project resource path prefix for 1_78_01 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_01.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_01 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_00 to 1_78_01 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_00To1_78_01(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name passed here starts with projectResourcePathPrefix_ConvertTo1_78_01
            // and ends with the script file name. This call must return normally before the step
            // is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_01.ProjectUpdateScripts.Synchronization.sql"
                );
            // Reached only after the script has run without an exception, and it is the method's
            // last action.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
