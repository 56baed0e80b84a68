/*
 * Upgrades a project database from 1_78_07 to 1_78_08 in a single step: one bundled
 * synchronization script executes, and then its completion is reported. The step count of 1
 * matches that one report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_08 package.
    /// </summary>
    internal static class Conversion_1_78_08
    {
        /// <summary>
        /// Project resource path prefix for 1_78_08 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_08.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_08 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_07 to 1_78_08 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>

        internal static void PerformProjectConversion1_78_07To1_78_08(IDBConversionInformation sqlConversionInformation)
        {
            // Executed first. The resource name starts with the class prefix, and an exception
            // here leaves the step unreported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_08.ProjectUpdateScripts.Synchronization.sql"
                    );
            // One report per call, matching the step count declared above.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
