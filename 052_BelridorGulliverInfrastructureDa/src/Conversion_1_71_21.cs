/*
 * Moves a project database from 1.71.20 to 1.71.21. It runs AddColorSwatchTemplate.sql and then
 * Update_del_ObjectByObject.sql as one step, and reports that step once both have returned.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_21
    {
        #region Resource paths and step info

        /// <summary>
        /// Script names are appended after the trailing dot, for example
        /// "...UpgradeTo_1_71_21.ProjectUpdateScripts.AddColorSwatchTemplate.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_21 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_21.ProjectUpdateScripts.";

        /// <summary>
        /// One, even though two scripts run, because they share a single step report.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// If the second script throws, the first has already run but the step is not reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_20To1_71_21(IDBConversionInformation sqlConversionInformation)
        {
            // AddColorSwatchTemplate.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_21.projectResourcePathPrefix_ConvertTo1_71_21 + "AddColorSwatchTemplate.sql");

            // Update_del_ObjectByObject.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_21.projectResourcePathPrefix_ConvertTo1_71_21 + "Update_del_ObjectByObject.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
