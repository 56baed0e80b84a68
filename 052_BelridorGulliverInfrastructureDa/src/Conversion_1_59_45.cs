/*
 * Upgrades a project database from 1_59_44 to 1_59_45 by running three embedded scripts in a fixed
 * order: PreSync.sql, Synchronization.sql and PostSync.sql. Each script is followed by one
 * progress report, which gives projectStepCount of 3. Between the first and second scripts, a
 * scalar count is read from the project. When that count is positive, a localized warning is added
 * to DatabaseVersionManager.ProjectConversionMessageStore, so the user learns of the change once
 * conversion ends. The check is not a counted step and adds no progress report.
 */
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    // BEGIN defect 101465
    /// <summary>
    /// Class for database conversion to project version 1_59_45.
    /// </summary>
    internal static class Conversion_1_59_45
    {
        /// <summary>
        /// The resource path prefix to the scripts to update the system database on an attempt to save the system database.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_59_45 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_59_45.ProjectUpdateScripts.";

        // BEGIN defect 101509
        /// <summary>
        /// The number of steps in the Project conversion process for the current conversion.
        /// </summary>
        internal const int projectStepCount = 3;
        // END defect 101509

        /// <summary>
        /// Perform all the steps associated with upgrading from to 1_59_44 to 1_59_45
        /// </summary>
        /// <param name="sqlConversionInformation">The source and target database information.</param>
        internal static void PerformProjectConversion1_59_44To1_59_45(IDBConversionInformation sqlConversionInformation)
        {
            // ===================================================================================================================================================
            // BEGIN defect 101509
            // ===================================================================================================================================================
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_45}PreSync.sql");
            // First of the three counted steps. It is reported only once PreSync.sql has run, and
            // it is in place before the sensor check reads the project.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // BEGIN PCS defect 102000
            // BEGIN Warning: Unchecking the double clicked sensor shows information as a part of check for backward compaitbility
            var conversionMessage = new Dictionary<string, object>();
            // The check runs after PreSync.sql and before Synchronization.sql, so it sees the
            // project as PreSync left it. The using block disposes the provider before the next
            // script starts.
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("SEL_NeedToRemoveSensorConnection"))
            {
                // Only whether this scalar is above zero matters; the count itself is not stored
                // in the message.
                int totalCount = dataProvider.ExecuteInt32Scalar();
                // A result of zero or less records nothing. For example, a result of 3 adds one
                // entry, the same as a result of 1.
                if (totalCount > 0)
                {
                    // conversionMessage is created fresh on each call, so the fixed key "5" is
                    // added at most once. It carries the localized text for
                    // Warning_Required_CommonString_034 under
                    // ConversionMessageType.GreenButtonDefaults.
                    conversionMessage.Add("5", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Warning_Required_CommonString_034, null));
                    // Add structured data to the Conversion Message store
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.GreenButtonDefaults,
                                                                                     conversionMessage);
                }
            }
            // END Warning
            // END PCS defect 102000
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_45}Synchronization.sql");
            // Second counted report, reached only after Synchronization.sql returns.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // PostSync.sql runs last, after Synchronization.sql, completing the Pre, main and Post
            // order.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_59_45}PostSync.sql");
            // Third report, which brings the completion calls up to projectStepCount of 3.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // ===================================================================================================================================================
            // END defect 101509
            // ===================================================================================================================================================
        }
    }
	// END defect 101465
}
