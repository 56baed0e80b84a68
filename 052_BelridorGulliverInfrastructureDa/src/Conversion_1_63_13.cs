/*
 * Upgrades a project from 1.63.12 to 1.63.13 in three phases: a pre-sync script, then a
 * synchronization script that runs only when a count query finds matching switch legs, then a
 * post-sync script. When that count is positive, a localized message about a switch leg with two
 * receiving devices is queued as an Error message before the synchronization script runs. Each
 * phase reports one completed step, even when the conditional script is skipped.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Adds ReceiveDevice column to SwitchLegs table and updates values.  Also adds provisional column to SwitchLeg table
    /// </summary>
    internal static class Conversion_1_63_13
    {
        internal const string            projectResourcePathPrefix_ConvertTo1_63_13 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_63_13.ProjectUpdateScripts.";

        /// <summary>
        /// Three, one per phase; the middle phase is counted even when nothing is synchronized.
        /// </summary>
        internal const int projectStepCount = 3;

        internal static void PerformProjectConversion1_63_12To1_63_13(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_13.projectResourcePathPrefix_ConvertTo1_63_13 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            Dictionary<string, Object> messageParameterDictionary = new Dictionary<string, Object>();
            using (IDBProvider firstProvider = DataAccessManager.NewProjectProvider("SEL_SwitchLegToUpdate"))
            {
                // Example: a count of 0 skips both the message and Synchronization.sql, so only
                // PreSync.sql and PostSync.sql change the database.
                if (firstProvider.ExecuteInt32Scalar() > 0)
                {
                    messageParameterDictionary.Add("9", Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.S_DBU_SWITCHLEG_WITH_TWO_REC_DEVICES, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Error, messageParameterDictionary);
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_13.projectResourcePathPrefix_ConvertTo1_63_13 + "Synchronization.sql");
                }
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_63_13.projectResourcePathPrefix_ConvertTo1_63_13 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
