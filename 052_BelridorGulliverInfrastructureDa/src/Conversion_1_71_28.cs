/*
 * Moves a project database from 1.71.27 to 1.71.28. It runs the 1_71_28 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_28
    {
        #region Resource paths and step info

        /// <summary>
        /// Prefix plus script name must match the embedded resource name exactly, including the
        /// 1_71_28 folder segment.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_28 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_28.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The report is reached only if the script call returns normally.
        /// </summary>
        internal static void PerformProjectConversion1_71_27To1_71_28(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_28.projectResourcePathPrefix_ConvertTo1_71_28 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
