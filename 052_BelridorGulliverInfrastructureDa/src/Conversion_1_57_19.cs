/*
 * Moves a saved project database from schema 1.57.18 to 1.57.19, running Synchronization.sql only
 * when the PreSync.sql check returns false and then recording a localized analytic message for the
 * user.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_57_19
    {
        internal const string projectResourcePathPrefix_ConvertTo1_57_19 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_57_19.ProjectUpdateScripts.";
        /// <summary>
        /// One step is reported whichever branch runs, so this stays 1 even though the script may
        /// be skipped.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_57_18To1_57_19(IDBConversionInformation sqlConversionInformation)
        {
            // A true result from PreSync.sql skips both the synchronization script and the
            // message; only a false result leads into the upgrade branch.
            if (!ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_19 + "PreSync.sql"))
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_57_19 + "Synchronization.sql");

                // The message goes in under key "0" and is added only after Synchronization.sql
                // has returned, so it is never recorded if that script throws first.
                Dictionary<string, object> stepMessageKey = new Dictionary<string, object>();
                stepMessageKey.Add("0", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringIDs.db_conversion_message_upgraded_resimulated));
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.cmtProjectAnalyticMessage, stepMessageKey);
            }

            // Sits outside the if so the progress count advances by exactly one on both paths.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
