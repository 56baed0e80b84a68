/*
 * Upgrades a project database from 1_75_09 to 1_75_10 in one step: the package's synchronization
 * script executes, then the completed step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_09 NWK, CD, PROJECT into 1_75_10
    /// </summary>
    internal static class Conversion_1_75_10
    {
        #region PROJECT

        /// <summary>
        /// The executed script's resource name is this prefix followed by the script file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_10.ProjectUpdateScripts.";
        /// <summary>
        /// Kept at 1, because the method below reports one completed step.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_09 ==&gt; 1_75_10.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_09To1_75_10(IDBConversionInformation sqlConversionInformation)
        {
            // Runs before the report, so a failure here means no step is reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_10.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
