/*
 * Moves a project database from 1_78_01 to 1_78_02 by running one bundled synchronization script
 * and then reporting the step as finished, which matches the step count of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_02 package.
    /// </summary>
    internal static class Conversion_1_78_02
    {
        /// <summary>
        /// Project resource path prefix for 1_78_02 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_02.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_02 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_01 to 1_78_02 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_01To1_78_02(IDBConversionInformation sqlConversionInformation)
        {
            // The resource name is the class prefix plus the script file name. An exception here
            // propagates, and the report on the next line never runs.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_02.ProjectUpdateScripts.Synchronization.sql");
            // Runs once per call, after the script has completed.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
