/*
 * Moves a project database from 1_75_05 to 1_75_06 by executing a single bundled synchronization
 * script, after which one completed step is reported.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_05 NWK, CD, PROJECT into 1_75_06
    /// </summary>
    internal static class Conversion_1_75_06
    {
        #region PROJECT

        /// <summary>
        /// The script path passed below is this prefix with the script file name appended.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_06.ProjectUpdateScripts.";
        /// <summary>
        /// Agrees with the one completion report the method makes.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_05 ==&gt; 1_75_06.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_05To1_75_06(IDBConversionInformation sqlConversionInformation)
        {
            // Must finish without throwing for the step report below to be reached.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_06.ProjectUpdateScripts.Synchronization.sql"
                );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
