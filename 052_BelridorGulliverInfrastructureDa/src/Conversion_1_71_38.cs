/*
 * Moves a project database from 1.71.37 to 1.71.38. It runs the 1_71_38 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_38
    {
        #region Resource paths and step info

        /// <summary>
        /// The resulting resource name is
        /// "...UpgradeTo_1_71_38.ProjectUpdateScripts.Synchronization.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_38 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_38.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// A throwing script leaves this step unreported.
        /// </summary>
        internal static void PerformProjectConversion1_71_37To1_71_38(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_38.projectResourcePathPrefix_ConvertTo1_71_38 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
