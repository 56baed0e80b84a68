/*
 * Upgrades a project database in up to three scripted steps: PreSync.sql always runs first, a
 * count query then decides whether Synchronization.sql runs, and PostSync.sql always runs last.
 * When the count is positive, a localized warning is stored for the user before the middle script
 * executes. Each script is followed by a progress notification, so two or three notifications are
 * raised depending on the count.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.07 to 1.54.08
    /// </summary>
    internal static class Conversion_1_54_08
    {

        #region Constants

        /// <summary>
        /// Each script file name is appended to this prefix to form its resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_08.ProjectUpdateScripts.";

        /// <summary>
        /// Counts all three scripts; when the middle one is skipped only two completions are
        /// reported.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion

        #region Upgrade Project from Version 1.54.07 to Version 1.54.08

        internal static void PerformProjectConversion1_54_07To1_54_08(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_08}PreSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            Dictionary<string, Object> dicWarnings = new Dictionary<string, Object>();
            // The provider is created for the SEL_SWLAssignmentsToRemove query and disposed when
            // the block ends, before PostSync.sql runs.
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("SEL_SWLAssignmentsToRemove"))
            {
                // A result of zero skips both the warning and Synchronization.sql; a count of 3,
                // for example, records the warning and then runs the script.
                if (dBProvider.ExecuteInt32Scalar() > 0)
                {
                    // The dictionary was just created, so adding the key "4" cannot collide with
                    // an existing entry.
                    dicWarnings.Add("4", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Document_SeismicSwlToStandardSwlWarinessageProjectConversion, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Warning, dicWarnings);
                    //Execute remaining sql only if there are records to delete
                    ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_08}Synchronization.sql"
                                        );
                    DatabaseVersionManager.OnConversionStepCompletedInternal();
                }
            }
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_08}PostSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
