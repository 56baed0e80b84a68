/*
 * Moves a project database from 1.71.23 to 1.71.24. It runs the 1_71_24 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_24
    {
        #region Resource paths and step info

        /// <summary>
        /// Appending "Synchronization.sql" after the trailing dot yields
        /// "...UpgradeTo_1_71_24.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_24 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_24.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the one report call in the method below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// An exception from the script skips the step report that follows it.
        /// </summary>
        internal static void PerformProjectConversion1_71_23To1_71_24(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_24.projectResourcePathPrefix_ConvertTo1_71_24 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
