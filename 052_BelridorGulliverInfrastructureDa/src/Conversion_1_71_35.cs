/*
 * Moves a project database from 1.71.34 to 1.71.35. It runs the 1_71_35 Synchronization.sql and
 * then reports one completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_35
    {
        #region Resource paths and step info

        /// <summary>
        /// The version folder here keeps this Synchronization.sql apart from every other version's
        /// script of the same name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_35 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_35.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the one report below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// The report runs only after the script call returns normally.
        /// </summary>
        internal static void PerformProjectConversion1_71_34To1_71_35(IDBConversionInformation sqlConversionInformation)
        {
            // Synchronization.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_35.projectResourcePathPrefix_ConvertTo1_71_35 + "Synchronization.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
