/*
 * Moves a project database up one schema version, the one the method name marks as 1_100_02 to
 * 1_100_03, by running fourteen embedded SQL scripts in a fixed sequence. Each script is found by
 * appending its file name to a shared resource prefix. After each script returns, the version
 * manager is told that one step has finished, so progress advances fourteen times over the whole
 * run.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_100_03
    {
        #region constants

        /// <summary>
        /// Dotted resource-name prefix for this upgrade's scripts, and appending a file name gives
        /// the full name: prefix + "Fixture.sql" ends in
        /// "UpgradeTo_1_100_03.ProjectUpdateScripts.Fixture.sql". The trailing dot separates the
        /// folder part from the file name, so it must stay.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_100_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_100_03.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the number of step-completion reports made by the method below, one after each of
        /// the fourteen script runs, so adding or removing a script changes it.
        /// </summary>
        internal const int projectStepCount = 14;

        #endregion constants

        /// <summary>
        /// Runs the scripts strictly one after another against the database the conversion
        /// information describes, so each script sees the changes made by the ones before it. Each
        /// report follows its own script, so the counter never gets ahead of the work. If a script
        /// call throws, its report and all later scripts are skipped.
        /// </summary>
        internal static void PerformProjectConversion1_100_02To1_100_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "ControlStation.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "ControlStationDevice.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "PegasusLinkNode.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "SwitchLeg.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "FixtureAssignment.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "Fixture.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "ButtonGroup.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "LedController.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "Led.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "ProgrammingModel.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "Preset.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "ZoneControlUI.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "KeypadController.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_100_03.projectResourcePathPrefix_ConvertTo1_100_03 + "KeypadButton.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
