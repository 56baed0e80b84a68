/*
 * Brings a project database through one set of schema changes by running twelve embedded SQL
 * scripts in a fixed order. The scripts are grouped into four steps, and
 * DatabaseVersionManager.OnConversionStepCompletedInternal is called after each group, so progress
 * is reported once per group rather than once per script. Each resource name is the shared prefix
 * with a script file name appended. If a script throws, the method stops there, and no later
 * script runs or step is reported.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversions applicable to project database
    /// </summary>
    static class Conversion_1_71_01
    {
        /// <summary>
        /// The trailing dot lets a bare file name be appended to form the full embedded resource
        /// name; for example, prefix + "AddDaylightable.sql" yields
        /// "…ProjectUpdateScripts.AddDaylightable.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_01.ProjectUpdateScripts.";
        //Don't forget to update this value if you are adding or removing any conversion steps.
        internal const int projectStepCount = 4;

        /// <summary>
        /// Combine operation conversion
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information of the project SQL database in correct order</param>
        internal static void PerformProjectConversion1_71_00To1_71_01(IDBConversionInformation sqlConversionInformation)
        {
            // Scripts run one after another in the order written, so each one sees the schema left
            // by those before it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "AddDaylightable.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "AddZonable.sql");
            // Step one of four ends here, after two scripts; the next three groups end the same
            // way.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "UpdateFixtureAssignment.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "UpdateRuntimeServerStoredProcedures.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "UpdateSwitchleg.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "AddSmartLamp.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "AddEmitter.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "AddPegasusLink.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "UpdateLink.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "AddPegasusLinkNode.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "UpdateLinkNode.sql");
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_01 + "Update_del_ObjectByObject.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
