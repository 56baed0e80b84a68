/*
 * Converts a project database from 1_75_10 to 1_75_11 by executing one embedded synchronization
 * script and then reporting a single completed step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Class that contains the Conversions to convert a 1_75_10 NWK, CD, PROJECT into 1_75_11
    /// </summary>
    internal static class Conversion_1_75_11
    {
        #region PROJECT

        /// <summary>
        /// The resource name passed below starts with this text.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_75_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_11.ProjectUpdateScripts.";
        /// <summary>
        /// One step, matching the method's one completion report.
        /// </summary>
        internal const Int32 projectStepCount = 1;

        /// <summary>
        /// Runs the Project conversion 1_75_10 ==&gt; 1_75_11.
        /// </summary>
        /// <param name="sqlConversionInformation">The SQL conversion information.</param>
        internal static void PerformProjectConversion1_75_10To1_75_11(IDBConversionInformation sqlConversionInformation)
        {
            // Executed first, and the step is reported only after it returns without an exception.
            ConversionUtilities.ExecuteResourceAsScript(
                sqlConversionInformation,
                "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_75_11.ProjectUpdateScripts.Synchronization.sql"
                );
            // Reached only when the script above returned normally.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
