/*
 * Upgrades a project database in up to three scripted steps: PreSync.sql always runs, a count
 * query decides whether Synchronization.sql runs, and PostSync.sql always runs last. When records
 * are found, a localized deletion warning is recorded before the middle script is executed, and
 * each script is followed by one progress notification.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.24 to 1.54.25
    /// </summary>
    internal static class Conversion_1_54_25
    {

        #region Constants

        internal const string projectResourcePathPrefix_ConvertTo1_54_25 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_25.ProjectUpdateScripts.";

        /// <summary>
        /// Three when the count query finds records; the guarded step is not reported when it is
        /// skipped, leaving two notifications.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion

        #region Upgrade Project from Version 1.54.24 to Version 1.54.25

        internal static void PerformProjectConversion1_54_24To1_54_25(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_25}PreSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            
            Dictionary<string, Object> dicWarnings = new Dictionary<string, Object>();
            // The provider runs SEL_TelneriaELIsToUpdate and is disposed at the end of the using block,
            // ahead of PostSync.sql.
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("SEL_TelneriaELIsToUpdate"))
            {
                // Zero means nothing to change, so the warning and the middle script are both
                // skipped; any positive count triggers both.
                if (dBProvider.ExecuteInt32Scalar() > 0)
                {
                    dicWarnings.Add("0", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Document_BelridorEnergySavingsOverridesWillBeDeletedProjectConversionWarning, null));
                    // Recorded as DeletionWarning, a different message type from the plain Warning
                    // used elsewhere.
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.DeletionWarning, dicWarnings);
                    //Execute remaining sql only if there are records to delete
                    ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_25}Synchronization.sql"
                                        );
                    DatabaseVersionManager.OnConversionStepCompletedInternal();
                }
            }
            
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_25}PostSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
