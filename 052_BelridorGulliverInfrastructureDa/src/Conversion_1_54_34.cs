/*
 * Upgrades a project database from 1.54.33 to 1.54.34 with a pre-sync script, an optional
 * synchronization script and a post-sync script. The middle stage runs only when a stored query
 * finds GrafikEye connections to remove. In that case it first stores a localized warning in the
 * project conversion message store, then runs the script. A progress step is reported after each
 * stage that runs.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace  Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_54_34
    {
        //SqlIgnore
        internal const string projectResourcePathPrefix_ConvertTo1_54_34 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_34.ProjectUpdateScripts.";
        /// <summary>
        /// Counts all three stages. When the middle stage is skipped, the method makes two
        /// completion reports, not three.
        /// </summary>
        internal const int projectStepCount = 3;

        internal static void PerformProjectConversion1_54_33To1_54_34(IDBConversionInformation sqlConversionInformation)
        {
            // Conversion 480 Presync
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_34.projectResourcePathPrefix_ConvertTo1_54_34 + "PreSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

            //#conv id = 487
            // Moving GrafikEye Connections to remove to Temp table for handling in post sync when
            // Synctool is run for database tasks. Also, creating warning if temp table isn't empty.
            var tableArguments = new Dictionary<string, object>();
            using (var queryGetGrafikEyeDevicesToKeep = DataAccessManager.NewProjectProvider("SEL_GrafikEyeConnectionsToRemove"))
            {
                // A result of 0 or any negative value skips the warning, the synchronization
                // script and its progress report, so only PreSync.sql and PostSync.sql run.
                if (queryGetGrafikEyeDevicesToKeep.ExecuteInt32Scalar() > 0)
                {
                    tableArguments.Add("2", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GulliverDataAccessFramework_Conversions_GrafikEye_Migrate_Conversion_Message, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.ConvertFromBase, tableArguments);
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_34.projectResourcePathPrefix_ConvertTo1_54_34 + "Synchronization.sql");

                    DatabaseVersionManager.OnConversionStepCompletedInternal();
                }
            }

            // Conversion 487 Postsync
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_54_34.projectResourcePathPrefix_ConvertTo1_54_34 + "PostSync.sql");

            DatabaseVersionManager.OnConversionStepCompletedInternal();

        }

    };//Project
}
