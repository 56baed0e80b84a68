/*
 * Upgrades a project database from 1.70.05 to 1.70.06 and records a message listing the dimming
 * panels returned by the sel_WrongXPDimmingPanels provider. Work runs in this order:
 * Synchronization, PreSync, the panel query, Synchronization2 if any panel was found, then
 * PostSync. Three steps are reported, after Synchronization, PreSync and PostSync.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Conversion steps for the transition from version 1.70.05 to version 1.70.06.
    /// </summary>
    internal static class Conversion_1_70_06
    {
        #region Project Scope ConvertTo1_70_06

        /// <summary>
        /// The prefix added to the beginning of the project resource name when the resource is accessed.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_70_06 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_06.ProjectUpdateScripts.";

        /// <summary>
        /// The number of steps in the conversion process from version 1.70.05 to version 1.70.06
        /// triggered on open.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Perform the slave database conversion from version 1.70.05 to version 1.70.06
        /// triggered on open.
        /// </summary>
        /// <param name="sqlConversionInformation"></param>
        internal static void PerformProjectConversion1_70_05To1_70_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_06.ProjectUpdateScripts.Synchronization.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            Dictionary<string, object> messageValues = new Dictionary<string, object>();
            StringBuilder main = new StringBuilder();
            // Step #2 add a project conversion messages for Wrong XP Dimming panels.
            bool mainfound = false;
            // PreSync runs before the query, so the panel list is read from the data as PreSync
            // leaves it. This is the second reported step.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_06.ProjectUpdateScripts.PreSync.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_WrongXPDimmingPanels"))
            {
                var belridorDataReader = dbProvider.ExecuteReader();
                // The header goes in before any row is read. When no rows come back, the header is
                // dropped, because the builder is used only if mainfound is set.
                main.Append("Main Lugs XP Dimming panel with 40 switching circuits is not valid so Feed for below panels is changed to Feed Through.");
                while (belridorDataReader.Read())
                {
                    mainfound = true;
                    main.AppendLine();
                    // The separator comes from the localized string reader and is fetched again
                    // for every row.
                    string switchToMainSeparator = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SwitchedTerminal_VideoArchTree_CompositeScreenBase, null);
                    string column = belridorDataReader.GetString("FloorName");
                    // A null or empty floor name is left out along with its separator. For floor
                    // F, area A and panel P, the line is F, separator, A, separator, P; with no
                    // floor, it is A, separator, P.
                    if (!string.IsNullOrEmpty(column))
                    {
                        main.Append(column);
                        main.Append(switchToMainSeparator);
                    }
                    main.Append(belridorDataReader.GetString("AreaName"));
                    main.Append(switchToMainSeparator);
                    main.Append(belridorDataReader.GetString("PanelName"));
                }
            }
            // The first row read sets mainfound, so this block runs only when at least one panel
            // was returned.
            if (mainfound)
            {
                // The StringBuilder itself is stored under key "0", not a string made from it.
                messageValues.Add("0", main);
                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.WrongXPDimmingPanel, messageValues);
                // Synchronization2 runs only when panels were found and sends no progress report,
                // so the step total stays at 3 on both paths.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_06.ProjectUpdateScripts.Synchronization2.sql");
            }
            // PostSync runs on every path and gives the third and last step report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_70_06.ProjectUpdateScripts.PostSync.sql"); DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion Project Scope ConvertTo1_70_06
    }
}
