/*
 * Upgrades a project database from 1.94.02 to 1.94.03. It runs three embedded SQL scripts in a
 * fixed order (PreSync, Synchronization, PostSync) and reports progress to DatabaseVersionManager
 * after each one. Between the first two scripts it queries the database. If that query returns any
 * row, it adds a localized information message to the shared ProjectConversionMessageStore, which
 * tells the user that colours in stored preferences were replaced.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_94_03
    {
        #region Constants 

        /// <summary>
        /// The embedded resource name is this namespace-style prefix plus the script file name. The
        /// trailing dot separates the folder path from names such as PreSync.sql.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_94_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_94_03.ProjectUpdateScripts.";

        internal const int projectStepCount = 3;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_94_02To1_94_03(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_94_03 + "PreSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // This query runs after PreSync has finished and before Synchronization starts, so it
            // sees the data as PreSync left it. The using block disposes the provider whether or
            // not a row is found.
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("SEL_NEEDTOCHANGEPREFERENCEWITHOBSOLETECOLOR"))
            {
                // Only the existence of a first row matters. Any number of rows gives exactly one
                // message, and an empty result adds none.
                if (dBProvider.ExecuteReader().Read())
                {
                    var formatParameters = new Dictionary<string, object>();
                    // The key is the version label "1_94_03" and the value is the localized text
                    // for Updated_Colors_In_Preference_Table.
                    formatParameters.Add("1_94_03", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Updated_Colors_In_Preference_Table, null));
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Information, formatParameters);
                }
            }
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_94_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_94_03 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
