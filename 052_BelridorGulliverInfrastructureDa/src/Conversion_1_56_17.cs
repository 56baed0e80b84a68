//---------------------------------------------------------------------------
//
//   FILENAME
//       Conversion_1_56_17.cs
//
//---------------------------------------------------------------------------

using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// Upgrades a project database from 1.56.16 to 1.56.17. PreSync.sql always runs first. A scalar
    /// query then counts interfaces needing removal, and only a positive count adds a translated
    /// warning to the project conversion messages and runs Synchronization.sql. PostSync.sql always
    /// runs last, with one step reported after the optional cleanup and one after PostSync.
    /// </summary>
    internal static class Conversion_1_56_17
    {
        internal const int projectStepCount = 2;               // 1 Pre-Sync Update Active ScriptS, 1 Sync
        internal const string projectResourcePathPrefix_ConvertTo1_56_17 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_56_17.ProjectUpdateScripts.";

        internal static void PerformProjectConversion1_56_16To1_56_17(IDBConversionInformation sqlConversionInformation)
        {
            #region Project Logic
            // No step is reported after PreSync, and the count query that follows sees the
            // database as PreSync left it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_17 + "PreSync.sql");

            var messageParameters = new Dictionary<string, object>();

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("SEL_NeedToRemoveInterface"))
            {
                int missingInterfaceCount = provider.ExecuteInt32Scalar();

                // A count of zero or less skips both the warning and the cleanup script.
                if (missingInterfaceCount > 0)
                {
                    messageParameters.Add("7", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProjectWizard_1_56_17_OptionalCleanup_WarningText));

                    // The warning is stored before the cleanup runs, so it is already recorded
                    // even if Synchronization.sql throws.
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.Warning, messageParameters);

                    // Runs inside the using block, so the provider is not yet disposed while the
                    // script executes.
                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_17 + "Synchronization.sql");
                }
            }

            // Reported whether or not the cleanup ran, so both paths advance progress by the same
            // amount.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_56_17 + "PostSync.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            #endregion
        }
    }
}
