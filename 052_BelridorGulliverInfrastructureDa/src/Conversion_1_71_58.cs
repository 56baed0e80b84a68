/*
 * Moves a project from 1.71.57 to 1.71.58 with a conditional fix: a check script decides whether
 * the synchronization script runs, and when it does, a translated notice is added to the project
 * message store under its own message type. One step is reported in both cases.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_58
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_58 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_58.ProjectUpdateScripts.";

        /// <summary>
        /// One, because the single completion call sits outside the if.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_57To1_71_58(IDBConversionInformation sqlConversionInformation)
        {
            // Only the Boolean result of PreSync.sql is used; false skips both the synchronization
            // script and the notice.
            Boolean isRequired = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_58 + "PreSync.sql"
                                                       );
            if (isRequired)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_58 + "Synchronization.sql"
                                                       );

                // One-entry dictionary whose key is a version label and whose value is the
                // localized text for the user.
                var projectDatabaseConversionResultValues = new Dictionary<string, object>();

                projectDatabaseConversionResultValues.Add("1.71.56", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Conversion17156Message));

                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(
                    ConversionMessageType.BsoSizeOfEqual25,
                    projectDatabaseConversionResultValues);
            }
            // Counted whether or not the fix ran, so progress totals stay fixed.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
