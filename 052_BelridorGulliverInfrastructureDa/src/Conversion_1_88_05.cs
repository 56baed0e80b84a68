/*
 * Moves a project from 1.88.04 to 1.88.05 by running one embedded Synchronization.sql validation
 * script and reporting one completed step, matching projectStepCount of 1. When the script returns
 * true, a shade preset warning is added to the shared project conversion message store. That
 * happens after progress is reported, so the final step notification can arrive before this
 * message is stored.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.88.05
    /// </summary>
    internal static class Conversion_1_88_05
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_88_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_88_05.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Method to perform project conversion from Version 1.88.04 to 1.88.05.
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_88_04To1_88_05(IDBConversionInformation sqlConversionInformation)
        {
            // Validation script to check preset exists in any shade and it's related to triggers/macros.
            bool responseFromScript = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_88_05 + "Synchronization" + ".sql");

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Only the script's result is checked, with no product type test, so any product can
            // receive this warning. A false result leaves the message store untouched.
            if (responseFromScript)
            {
                // Keyed by the target version "1.88.05" with the localized CONV_DESC_SHADE_1_88_05
                // text. It is filed under ShadePresetWarning, a different message type from the
                // Warning used for motors and the DesignerWizardWarning used in 1.86.07.
                Dictionary<string, object> dict = new Dictionary<string, object>
                {
                    { "1.88.05", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONV_DESC_SHADE_1_88_05) } 
                    // Please note, migration to v3.0 will cause deletion of some presets for the shade(s) listed. When upgrading to v3.0, we recommend using MAX or MIN preset types if possible as these will upgrade.
                };

                // Add Warning message
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.ShadePresetWarning, dict);
            }
        }
    }
}
