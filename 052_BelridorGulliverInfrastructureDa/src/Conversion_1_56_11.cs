/*
 * Upgrades a project database from 1.56.10 to 1.56.11 in up to three scripted steps. PreSync
 * always runs first. A count query then decides whether Synchronization runs, together with a
 * localized warning for the user. PostSync always runs last, and each finished script is reported
 * to DatabaseVersionManager.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal static class Conversion_1_56_11
    {
        #region Protected internal Methods
        
        internal const string projectResourcePathPrefix_ConvertTo1_56_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_11.ProjectUpdateScripts.";
        /// <summary>
        /// Three is the number of OnConversionStepCompletedInternal calls in the method; the middle
        /// one sits inside the conditional branch.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Executes the statements to update the database schema to version 1.56.11.
        /// </summary>
        /// <param name="sqlConversionInformation">The database details for accessing the project database.</param>
        internal static void PerformProjectConversion1_56_10To1_56_11(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_11}PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Created fresh on each call, so the message store receives only the single entry
            // added below, keyed by "7".
            Dictionary<string, object> valuesToReplace = new Dictionary<string, object>();

            // The query runs after PreSync, so it sees the data as PreSync left it; the using
            // block disposes the provider on every path.
            using (IDBProvider sqlProvider = DataAccessManager.NewProjectProvider("SEL_NeedToRemoveInterface"))
            {
                // A count of zero or less skips both the warning and Synchronization.sql; PostSync
                // still runs.
                if (sqlProvider.ExecuteInt32Scalar() > 0)
                {
                    valuesToReplace.Add("7", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_RINFRA_IS_REMOVE_INTERFACE_WARNING));
                    // The warning is stored before the script runs, so it is already recorded even
                    // if the script throws.
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.ProjectSQLWarning, valuesToReplace);
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_11}Synchronization.sql");
                    DatabaseVersionManager.OnConversionStepCompletedInternal();
                }
            }

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_56_11}PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

        #endregion Protected internal Methods
    }
}
