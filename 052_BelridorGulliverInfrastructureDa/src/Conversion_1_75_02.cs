/*
 * Upgrades a project database from 1_75_01 to 1_75_02 by running one embedded synchronization
 * script and then reporting the finished step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_01 NWK, CD, PROJECT into 1_75_02
    /// </summary>
    internal static class Conversion_1_75_02
    {
        #region PROJECT

        /// <summary>
        /// The script name passed below is this prefix followed by the script file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_02.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the number of completion reports the method makes, which is one.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_01 ==&gt; 1_75_02.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_01To1_75_02(IDBConversionInformation sqlConversionInformation)
        {
            // Any exception from the script leaves the method here, so the step is not reported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_02.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
