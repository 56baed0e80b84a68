/*
 * Moves a project database from 1.71.26 to 1.71.27. It runs Synchronization.sql and then
 * DeleteObjectByObject.sql, and reports them as one step after both return.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_27
    {
        #region Resource paths and step info

        /// <summary>
        /// Script names follow the trailing dot directly, as in
        /// "...UpgradeTo_1_71_27.ProjectUpdateScripts.DeleteObjectByObject.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_27 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_27.ProjectUpdateScripts.";

        /// <summary>
        /// One, because both scripts sit before a single report call.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// Synchronization.sql always runs first. A failure in either script leaves the step
        /// unreported.
        /// </summary>
        internal static void PerformProjectConversion1_71_26To1_71_27(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_27.projectResourcePathPrefix_ConvertTo1_71_27 + "Synchronization.sql");

            // DeleteObjectByObject.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_27.projectResourcePathPrefix_ConvertTo1_71_27 + "DeleteObjectByObject.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
