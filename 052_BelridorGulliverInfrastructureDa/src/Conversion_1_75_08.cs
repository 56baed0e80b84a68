/*
 * Upgrades a project database from 1_75_07 to 1_75_08 by running this package's bundled
 * synchronization script and then signalling one finished step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_07 NWK, CD, PROJECT into 1_75_08
    /// </summary>
    internal static class Conversion_1_75_08
    {
        #region PROJECT

        /// <summary>
        /// The script name below extends this prefix with the script file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_08.ProjectUpdateScripts.";
        /// <summary>
        /// Matches the single completion call at the end of the method.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_07 ==&gt; 1_75_08.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_07To1_75_08(IDBConversionInformation sqlConversionInformation)
        {
            // An exception here skips the completion call below.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_08.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
