/*
 * Moves a project from 1.86.08 to 1.86.09 by running one embedded Synchronization.sql script. The
 * script's boolean result decides whether a motor warning is queued. The warning is recorded
 * before the progress notification, so the message is already in the store when the one completed
 * step is reported, matching projectStepCount of 1.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Module for Version 1.86.09
    /// </summary>
    internal static class Conversion_1_86_09
    {
        /// <summary>
        /// Project Resource Path
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_86_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_09.ProjectUpdateScripts.";

        /// <summary>
        /// Step count (or) Script file count
        /// </summary>
        internal const int projectStepCount = 1;

        /// <summary>
        /// Method to perform project conversion from Version 1.86.08 to 1.86.09
        /// </summary>
        /// <param name="sqlConversionInformation">Conversion information</param>
        internal static void PerformProjectConversion1_86_08To1_86_09(IDBConversionInformation sqlConversionInformation)
        {
            // Sync to the latest database element is introduced to store the configurations for motor and shade
            bool responseFromVersionScript = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_09 + "Synchronization" + ".sql");

            // Only the script's result is checked here, with no product type test. A false result
            // adds no message, but the step is still reported as completed below.
            if (responseFromVersionScript)
            {
                // One entry keyed "1.86.09" whose value is the localized text for
                // CONV_DESC_ORPHAN_MOTOR_1_86_09. It is filed under the general Warning type, not
                // a dedicated warning type like those used in the 1.86.07 and 1.88.05 steps.
                Dictionary<string, object> dict = new Dictionary<string, object>
                {
                    { "1.86.09", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONV_DESC_ORPHAN_MOTOR_1_86_09) }
                    // Validation found one or more Motors in the system that cannot be migrated to version 3.0. Linked-motors with reverse phasing >> Version 3.0 supports only shades. [1.86.09]
                };

                // Add Warning message
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Warning, dict);
            }

            // Sync progress
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
