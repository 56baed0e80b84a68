/*
 * Moves a project database from 1.71.32 to 1.71.33 in one step. PreSync.sql is run through the
 * returning variant, and its boolean result decides whether Synchronization.sql runs and a
 * project-conversion-failed message is stored. PostSync.sql and the step report follow in every
 * case, so the step is counted once whichever way the check goes.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_33
    {
        #region Resource paths and step info

        /// <summary>
        /// PreSync.sql, Synchronization.sql and PostSync.sql all resolve under this prefix, for
        /// example "...UpgradeTo_1_71_33.ProjectUpdateScripts.PreSync.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_33 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_33.ProjectUpdateScripts.";

        /// <summary>
        /// One, since the conditional branch adds no report call of its own.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// A false result skips straight to PostSync.sql. A true result runs the synchronization
        /// and records the message first.
        /// </summary>
        internal static void PerformProjectConversion1_71_32To1_71_33(IDBConversionInformation sqlConversionInformation)
        {
            // PreSync.sql
            if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                Conversion_1_71_33.projectResourcePathPrefix_ConvertTo1_71_33 + "PreSync.sql"))
            {
                // This runs before the message is recorded, so a throw here means no message is
                // stored.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                    Conversion_1_71_33.projectResourcePathPrefix_ConvertTo1_71_33 + "Synchronization.sql");
            
                // A fresh dictionary on each call, so the single Add below never hits an existing
                // key.
                Dictionary<string, object> versions = new Dictionary<string, object>();
                // The key is the target version text "1.71.33", and the value is the localized
                // string for I18NStringKey.ConversionFailedForProjectsTable_Column.
                versions.Add("1.71.33", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ConversionFailedForProjectsTable_Column));
                // The message goes to the shared
                // DatabaseVersionManager.ProjectConversionMessageStore under
                // ConversionMessageType.ProjectConversionFailed. Conversion still continues to
                // PostSync.sql afterwards.
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.ProjectConversionFailed, versions);
            }

            // PostSync.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_33.projectResourcePathPrefix_ConvertTo1_71_33 + "PostSync.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
