/*
 * Upgrades the project database with eight embedded SQL scripts in four ordered groups. After each
 * group, it reports a step through OnConversionStepCompletedInternal, giving the four counted in
 * projectStepCount. Synchronization.sql runs alone as the last step, after every other script has
 * finished. An exception from any script ends the method before later groups and their step
 * reports.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project SQL database
    /// </summary>
    static class Conversion_1_71_10
    {
        /// <summary>
        /// The file names used below, such as SmartLamp.sql and LinkNode.sql, also appear under
        /// other versions' prefixes; this prefix picks the UpgradeTo_1_71_10 copies.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_10.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 4;

        /// <summary>
        /// This method is responsible for doing conversion operations of project database, corresponding to this version
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_09To1_71_10(IDBConversionInformation sqlConversionInformation)
        {
            // The first step runs AddPegasusLink.sql and then AddPegasusLinkNode.sql, in that
            // order.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "AddPegasusLink.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "AddPegasusLinkNode.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // The second step runs Area.sql and then Zone.sql.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "Area.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "Zone.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // The third step runs three scripts in sequence, and it is reported only after
            // LinkNode.sql returns.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "SmartLamp.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "PegasusLinkNode.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "LinkNode.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Synchronization.sql is its own fourth step, so it always runs after all seven
            // earlier scripts.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_10 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
