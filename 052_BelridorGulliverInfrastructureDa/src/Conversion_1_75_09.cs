/*
 * Runs the one bundled synchronization script that upgrades a project database from 1_75_08 to
 * 1_75_09, then reports the step as finished.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_08 NWK, CD, PROJECT into 1_75_09
    /// </summary>
    internal static class Conversion_1_75_09
    {
        #region PROJECT

        /// <summary>
        /// Prefix of the embedded resource name executed below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_09.ProjectUpdateScripts.";
        /// <summary>
        /// One step per run, equal to the number of completion reports the method makes.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_08 ==&gt; 1_75_09.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_08To1_75_09(IDBConversionInformation sqlConversionInformation)
        {
            // The step is reported only if this call returns; an exception here propagates out and
            // the step stays unreported.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_09.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
