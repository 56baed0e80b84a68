/*
 * Moves a project database from 1.71.22 to 1.71.23. It runs this version's Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_23
    {
        #region Resource paths and step info

        /// <summary>
        /// Prefix plus "Synchronization.sql" names a resource in the 1_71_23 folder, not any other
        /// version's script of the same name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_23 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_23.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the single step report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The report follows the script, so it happens only if the script call returns.
        /// </summary>
        internal static void PerformProjectConversion1_71_22To1_71_23(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_23.projectResourcePathPrefix_ConvertTo1_71_23 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
