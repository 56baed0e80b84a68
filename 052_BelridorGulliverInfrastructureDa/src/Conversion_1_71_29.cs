/*
 * Moves a project database from 1.71.28 to 1.71.29. It runs the 1_71_29 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_29
    {
        #region Resource paths and step info

        /// <summary>
        /// The appended name resolves to
        /// "...UpgradeTo_1_71_29.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_29 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_29.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one report call in the method below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// An exception from the script propagates before the step is reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_28To1_71_29(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_29.projectResourcePathPrefix_ConvertTo1_71_29 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
