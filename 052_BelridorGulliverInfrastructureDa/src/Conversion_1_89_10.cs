/*
 * Upgrades a project database from 1.89.09 to 1.89.10 by running seven embedded scripts in a fixed
 * order: Zonable, Emitter, SwitchLeg, Compile, FixtureAssignment, LoadTypeMap and
 * RuntimeServerStoredProcedures. A step report follows each one.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_89_10
    {
        #region --- Upgrade to 1.89.10 for Project ---

        internal const string projectResourcePathPrefix_ConvertTo1_89_10 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_89_10.ProjectUpdateScripts.";
        /// <summary>
        /// Seven, one per script and step report below. Adding or removing a script without
        /// changing this makes reported progress disagree with the count.
        /// </summary>
        internal const int projectStepCount = 7;

        internal static void PerformProjectConversion1_89_09To1_89_10(IDBConversionInformation sqlConversionInformation)
        {
            // A report follows each script rather than one at the end, so progress moves script by
            // script. After Zonable, Emitter and SwitchLeg, three of seven steps are reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}Zonable.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}Emitter.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}SwitchLeg.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Compile.sql runs only after the three scripts above have returned. If it throws, the
            // remaining three scripts are skipped and progress stays at three of seven.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}Compile.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}FixtureAssignment.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}LoadTypeMap.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // The last of the seven; its report brings the count to seven.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_89_10}RuntimeServerStoredProcedures.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
