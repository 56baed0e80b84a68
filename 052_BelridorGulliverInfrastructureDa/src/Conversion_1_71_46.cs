/*
 * Moves a project from 1.71.45 to 1.71.46, running the synchronization script only when a check
 * script reports that it is needed. When the fix runs, a translated notice is built and added to
 * the version manager's project message store under a typed message kind so it can be shown to the
 * user. Exactly one step is reported whether or not the fix ran.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_46
    {
        internal const string projectResourcePathPrefix_ConvertTo1_71_46 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_46.ProjectUpdateScripts.";

        /// <summary>
        /// One step in both branches, because the completion call sits outside the if.
        /// </summary>
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_71_45To1_71_46(IDBConversionInformation sqlConversionInformation)
        {
            // PreSync.sql is run for its Boolean result; false skips both the synchronization
            // script and the notice.
            Boolean isRequired = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_46 + "PreSync.sql"
                                                       );
            if (isRequired)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_46 + "Synchronization.sql"
                                                       );

                // One-entry dictionary: the key is a version label and the value is the localized
                // text, handed over together with the message type.
                var projectDatabaseConversionResultValues = new Dictionary<string, object>();

                projectDatabaseConversionResultValues.Add("1.71.46", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DataSliceEditorZeroDistanceCurveCreationMessage));

                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(
                    ConversionMessageType.ThereIsInvalidDistanceInDataSliceModels,
                    projectDatabaseConversionResultValues);
            }

            // Outside the if so progress still advances when no fix was required.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
