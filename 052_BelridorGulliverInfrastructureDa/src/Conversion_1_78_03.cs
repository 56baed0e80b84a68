/*
 * Upgrades a project database from 1_78_02 to 1_78_03: one embedded synchronization script
 * executes, then a single completed step is reported, in line with the declared step count of 1.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_03 package.
    /// </summary>
    internal static class Conversion_1_78_03
    {
        /// <summary>
        /// Project resource path prefix for 1_78_03 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_03.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_03 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_02 to 1_78_03 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_02To1_78_03(IDBConversionInformation sqlConversionInformation)
        {
            // The script name is built from the class prefix and the file name. If execution
            // throws, the method exits before reporting, so no partial step is ever counted as
            // done.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_03.ProjectUpdateScripts.Synchronization.sql");
            // Called once, only after the script above has returned normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
