/*
 * Runs three embedded SQL scripts against the project database in order and reports them together
 * as one step, matching projectStepCount. The file names match those in the third step of the
 * 1_71_10 conversion, but the different prefix makes them separate resources.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project SQL database
    /// </summary>
    static class Conversion_1_71_14
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_14 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_14.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 1;

        /// <summary>
        /// This method is responsible for doing conversion operations of project database, corresponding to this version
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_13To1_71_14(IDBConversionInformation sqlConversionInformation)
        {
            // The three scripts form a single step: the report below happens only after
            // LinkNode.sql, and a failure in any of them skips the later scripts and the report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_14 + "SmartLamp.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_14 + "PegasusLinkNode.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_14 + "LinkNode.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
