/*
 * Upgrades a project database from 1_75_03 to 1_75_04: one embedded synchronization script runs,
 * then the finished step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_03 NWK, CD, PROJECT into 1_75_04
    /// </summary>
    internal static class Conversion_1_75_04
    {
        #region PROJECT

        /// <summary>
        /// The synchronization script name below is this text plus the file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_04.ProjectUpdateScripts.";
        /// <summary>
        /// One step, reported once by the method below.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_03 ==&gt; 1_75_04.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_03To1_75_04(IDBConversionInformation sqlConversionInformation)
        {
            // Runs before the report; an exception here propagates and the step stays unreported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_04.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
