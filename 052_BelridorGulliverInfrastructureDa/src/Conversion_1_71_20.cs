/*
 * Moves a project database from 1.71.19 to 1.71.20. It runs this version's own Synchronization.sql
 * and then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_20
    {
        #region Resource paths and step info

        /// <summary>
        /// The version folder in this prefix is the only thing that separates this
        /// Synchronization.sql from the same-named scripts of other versions.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_20 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_20.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the single step report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The step is reported only once the script call returns without throwing.
        /// </summary>
        internal static void PerformProjectConversion1_71_19To1_71_20(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_20.projectResourcePathPrefix_ConvertTo1_71_20 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
