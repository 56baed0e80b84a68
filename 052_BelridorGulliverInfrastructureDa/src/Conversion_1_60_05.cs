/*
 * Upgrades a project database from 1_60_04 to 1_60_05 with four embedded scripts run in order:
 * Synchronization.sql, PreSync.sql, Synchronization2.sql and PostSync.sql. Each script is followed
 * by one progress report, which gives projectStepCount of 4. Between PreSync.sql and
 * Synchronization2.sql, a scalar count is read from the project. A positive count puts a localized
 * warning into DatabaseVersionManager.ProjectConversionMessageStore, so the user learns that an
 * LED setting changed. The check itself reports no progress.
 */
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect #101711
    /// <summary>
    /// Class for database conversion to project version 1_60_05.
    /// </summary>
    internal static class Conversion_1_60_05
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_60_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_60_05.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 4;

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_60_04 to 1_60_05
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_60_04To1_60_05(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_05}Synchronization.sql");
            // First of the four counted reports, reached only after the opening
            // Synchronization.sql returns. Here that script runs before PreSync.sql.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PreSync.sql runs second, so its changes are in place before the switch-leg count
            // below is taken.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_05}PreSync.sql");
            // Second counted report.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // BEGIN PCS defect 102000
            // BEGIN Warning: Unchecking the set LEDS to do not follow the button information as a part of check for backward compaitbility
            var conversionMessage = new Dictionary<string, object>();
            // The count is read after PreSync.sql and before Synchronization2.sql, so it reflects
            // the project as PreSync left it. The provider is disposed at the end of the using
            // block, before the next script runs.
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("SEL_SWITCHLEGSTOUPDATEFORGP"))
            {
                // Only the sign of this scalar is used; the value is not carried into the message.
                int totalCount = dataProvider.ExecuteInt32Scalar();
                // Zero or less adds no message. For example, a count of 4 records one warning, the
                // same as a count of 1.
                if (totalCount > 0)
                {
                    // The dictionary is new on each call, so the fixed key "1" is added at most
                    // once. It maps to the localized text for Warning_Required_CommonString_017
                    // and is filed under
                    // ConversionMessageType.Btn003ButtonLEDFollowsEntityToFollowsModified.
                    conversionMessage.Add("1", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Warning_Required_CommonString_017, null));
                    // Add structured data to the Conversion Message store
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Btn003ButtonLEDFollowsEntityToFollowsModified,
                                                                                     conversionMessage);
                }
            }
            // END Warning
            // END PCS defect 102000
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_05}Synchronization2.sql");
            // Third counted report, reached after Synchronization2.sql returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync.sql runs last, after both synchronization scripts.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_60_05}PostSync.sql");
            // Fourth report, which brings the completion calls up to projectStepCount of 4.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 100357:  EcoSystem devices need to be sync'd and verified
            // ===================================================================================================================================================
        }
    }
	// END defect #101711
}
