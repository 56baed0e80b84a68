/*
 * Runs one embedded script, PanelScheduleReportVoltageColumn.sql, against the project database and
 * reports it as the single step in projectStepCount. The resource name joins the version prefix
 * and the file name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project SQL database
    /// </summary>
    static class Conversion_1_71_13
    {
        /// <summary>
        /// Appending "PanelScheduleReportVoltageColumn.sql" yields
        /// "…UpgradeTo_1_71_13.ProjectUpdateScripts.PanelScheduleReportVoltageColumn.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_13.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// This method is responsible for doing conversion operations of project database, corresponding to this version
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_12To1_71_13(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_13 + "PanelScheduleReportVoltageColumn.sql");
            // This is reached only when the script completes without throwing.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
