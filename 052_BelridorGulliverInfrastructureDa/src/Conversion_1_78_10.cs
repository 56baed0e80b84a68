/*
 * Moves a project database from 1_78_09 to 1_78_10 by executing the package's bundled
 * synchronization script and then reporting the finished step, one step in total as declared.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Represents the conversion for 1_78_10 package.
    /// </summary>
    internal static class Conversion_1_78_10
    {
        /// <summary>
        /// Project resource path prefix for 1_78_10 package.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_10.ProjectUpdateScripts.";
        /// <summary>
        /// Project step count for 1_78_10 package.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Performs the project conversion from 1_78_09 to 1_78_10 version.
        /// </summary>
        /// <param name="sqlConversionInformation">An object of type IDBConversionInformation that represents the conversion information.</param>
        internal static void PerformProjectConversion1_78_09To1_78_10( IDBConversionInformation sqlConversionInformation )
        {
            // The resource name is the class prefix followed by the script file name. The report
            // below is reached only if this call returns normally.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_10.ProjectUpdateScripts.Synchronization.sql"
                    );
            // Last action of the method, run once per call after the script.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
