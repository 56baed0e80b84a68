/*
 * Upgrades a project database from 1_78_10 to 1_78_11: one embedded synchronization script is
 * executed, and then a single completed step is reported, as the step count of 1 declares.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_11 package.
    /// </summary>
    internal static class Conversion_1_78_11
    {
        /// <summary>
        /// Project resource path prefix for 1_78_11 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_11.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_11 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_10 to 1_78_11 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_10To1_78_11(IDBConversionInformation sqlConversionInformation)
        {
            // The name is built from the class prefix and the script file name. If execution
            // throws, the exception leaves the method and the step goes unreported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_11.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Called once, after the script has finished.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
