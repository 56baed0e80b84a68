/*
 * Upgrades a project database from 1.53.04 to 1.53.05. It first runs PreSync.sql, then queries how
 * many assignments SEL_AssignmentsToRemove reports. When that count is positive, it logs an
 * informational conversion message and runs Synchronization.sql. PostSync.sql always runs last. A
 * completed step is reported after each script that actually runs.
 */
#pragma warning disable SYSLIB1054

using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_53_05
    {
        #region Fields

        internal const string projectResourcePathPrefix_ConvertTo1_53_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_53_05.ProjectUpdateScripts.";

        /// <summary>
        /// This counts PreSync, Synchronization and PostSync. Synchronization is reported only when
        /// the query below finds a positive count.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion

        internal static void PerformProjectConversion1_53_04To1_53_05(IDBConversionInformation sqlConversionInformation)
        {
            // This must finish before the count query, so the query sees the database as PreSync
            // left it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_05.projectResourcePathPrefix_ConvertTo1_53_05 + "PreSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // The dictionary is filled only inside the positive-count branch; otherwise it stays
            // empty and is never used.
            System.Collections.Generic.Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The provider is disposed at the end of the using block, so it is still open while
            // the cleanup script below runs.
            using (var provider = DataAccessManager.NewProjectProvider("SEL_AssignmentsToRemove"))
            {
                int Count = provider.ExecuteInt32Scalar();
                // A count of 0 skips the message, the Synchronization script and its progress
                // report. In that case, execution goes directly to PostSync.
                if (Count > 0)
                {
                    // Under the key "1", this stores the localized text looked up through the I18N
                    // reader. The message store receives it as the parameters of an Information
                    // message.
                    parameters.Add("1", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_MIG_CONVERSION_MESSAGES_SYNC_DATA));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Information, parameters);
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_05.projectResourcePathPrefix_ConvertTo1_53_05 + "Synchronization.sql");
                    DatabaseVersionManager.OnConversionStepCompletedInternal();
                }

            }
            
            // This runs whether or not Synchronization ran. Its report is the last progress signal
            // from this method.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_53_05.projectResourcePathPrefix_ConvertTo1_53_05 + "PostSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();
       }

    }
}
