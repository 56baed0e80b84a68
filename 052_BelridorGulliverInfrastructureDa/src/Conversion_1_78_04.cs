/*
 * Converts a project database from 1_78_03 to 1_78_04 by executing the package's synchronization
 * script and then reporting one finished step, matching the step count of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_04 package.
    /// </summary>
    internal static class Conversion_1_78_04
    {
        /// <summary>
        /// Project resource path prefix for 1_78_04 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_04.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_04 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_03 to 1_78_04 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_03To1_78_04(IDBConversionInformation sqlConversionInformation)
        {
            // The resource named here begins with the class prefix. The report on the next line is
            // reached only if this call returns without throwing.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_04.ProjectUpdateScripts.Synchronization.sql");
            // Last action of the method, run once after the script has finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
