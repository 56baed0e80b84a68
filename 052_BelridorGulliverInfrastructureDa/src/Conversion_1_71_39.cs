/*
 * Moves a project database from 1.71.38 to 1.71.39. It runs the 1_71_39 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_39
    {
        #region Resource paths and step info

        /// <summary>
        /// The folder segment 1_71_39 picks this version's Synchronization.sql over same-named
        /// scripts elsewhere.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_39 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_39.ProjectUpdateScripts.";

        /// <summary>
        /// One, matching the report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The report follows the script and is reached only if it returns.
        /// </summary>
        internal static void PerformProjectConversion1_71_38To1_71_39(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_39.projectResourcePathPrefix_ConvertTo1_71_39 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
