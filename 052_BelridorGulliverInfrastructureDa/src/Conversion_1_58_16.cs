/*
 * Moves a saved project database from schema 1.58.15 to 1.58.16 through PreSync.sql,
 * Synchronization.sql and PostSync.sql, each reported as a step. Between the second and third
 * scripts, two count queries decide whether switchlegs must be unassigned or their wattage
 * updated, and any hits become one combined warning in the conversion log.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_58_16
    {
        internal const string projectResourcePathPrefix_ConvertTo1_58_16 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_58_16.UpdateScripts.";
        /// <summary>
        /// Three, matching the three script runs; the switchleg checks in between report no step of
        /// their own.
        /// </summary>
        internal const int projectStepCount = 3;

        internal static void PerformProjectConversion1_58_15To1_58_16(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_58_16 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_58_16 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Starts empty; each query that finds rows appends its localized text, so an empty
            // string at the end means nothing was flagged.
            string actionSteps = "";
            Dictionary<string, object> stepMessageKeyDictonary = new Dictionary<string, object>();

            // Find switchleg which needs to be unassigned
            using (IDBProvider neededAction = DataAccessManager.NewProjectProvider("SEL_NeedToUnassignSwitchlegs"))
            {
                // Only a count above zero adds text; zero or a negative result leaves actionSteps
                // unchanged.
                int ret = neededAction.ExecuteInt32Scalar();

                if (ret > 0)
                {
                    actionSteps += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringIDs.db_conversion_message_switchleg_unassigned);
                }
            }

            using (IDBProvider neededAction = DataAccessManager.NewProjectProvider("SEL_NeedToUpdateSwitchlegs"))
            {
                int ret = neededAction.ExecuteInt32Scalar();

                if (ret > 0)
                {
                    actionSteps += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringIDs.db_conversion_message_switch_power_wattage_updated);
                }
            }

            // If both queries return, say, 4 and 2, both strings are joined here with no separator
            // and stored as one warning under key "8"; if both return 0, no warning is added.
            if (!actionSteps.Equals(""))
            {
                stepMessageKeyDictonary.Add("8", actionSteps);
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.cmtProjectWarning, stepMessageKeyDictonary);
            }

            // Runs after the switchleg counts are read, so both queries see the data as
            // Synchronization.sql left it, before PostSync.sql changes anything.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_58_16 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
