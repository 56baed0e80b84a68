/*
 * Upgrades a project database from 1.55.66 to 1.55.67 in up to three scripted steps. PreSync
 * always runs first. A count query then decides whether Synchronization runs, together with a
 * localized warning for the user. PostSync always runs last, and each finished script is reported
 * to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal static class Conversion_1_55_67
    {
        #region Protected internal Methods
        
        internal const string projectResourcePathPrefix_ConvertTo1_55_67 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_55_67.ProjectUpdateScripts.";
        /// <summary>
        /// Three is the number of OnConversionStepCompletedInternal calls in the method; the middle
        /// one sits inside the conditional branch.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Executes the statements to update the database schema to version 1.55.67.
        /// </summary>
        /// <param name="sqlConversionInformation">The database details for accessing the project database.</param>
        internal static void PerformProjectConversion1_55_66To1_55_67(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_55_67}PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Created fresh on each call, so the message store receives only the single entry
            // added below, keyed by "6".
            Dictionary<string, object> valuesToReplace = new Dictionary<string, object>();

            // The query runs after PreSync, so it sees the data as PreSync left it; the using
            // block disposes the provider on every path.
            using (IDBProvider sqlProvider = DataAccessManager.NewProjectProvider("SEL_NeedToAddInterface"))
            {
                // A count of zero or less skips both the warning and Synchronization.sql; PostSync
                // still runs.
                if (sqlProvider.ExecuteInt32Scalar() > 0)
                {
                    valuesToReplace.Add("6", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_RINFRA_IS_ADD_TIMER_EVENT_RULE_WARNING));
                    // The warning is stored before the script runs, so it is already recorded even
                    // if the script throws.
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.ProjectSQLWarning, valuesToReplace);
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_55_67}Synchronization.sql");
                    DatabaseVersionManager.OnConversionStepCompletedInternal();
                }
            }

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_55_67}PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion Protected internal Methods
    }
}
