/*
 * Moves a project from 1.71.48 to 1.71.49 in two reported steps. The first runs a check script
 * and, only when it returns true, runs a deletion script, writes an information log entry and
 * stores a translated cleanup notice for the user. The second always runs two link scripts in a
 * fixed order under a single progress report. Log output goes through the class's static logger
 * property.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    [BelridorLogging]
    internal static partial class Conversion_1_71_49
    {
        /// <summary>
        /// Script names are appended to this dot-terminated prefix to form embedded-resource names.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_49 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_49.ProjectUpdateScripts.";

        /// <summary>
        /// Two, matching the two completion calls: one after the conditional cleanup and one after
        /// both link scripts.
        /// </summary>
        internal const int projectStepCount = 2;

        internal static void PerformProjectConversion1_71_48To1_71_49(IDBConversionInformation sqlConversionInformation)
        {
            // The Boolean from PreSync.sql decides whether the deletion, the log line and the
            // notice happen; false skips all three.
            Boolean isRequired = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_49 + "PreSync.sql"
                                                       );
            if (isRequired)
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_71_49 + "DeletePegasusProc.sql");

                // Written only after the deletion script has returned, so the entry is never
                // logged if that script throws.
                Log.LogInformation("Pegasus processors are deleted in conversion 1_71_49 and linked smartLamps are deactivated.");

                var projectDatabaseConversionResultValues = new Dictionary<string, object>();

                // Single entry keyed by a version label, holding the localized text looked up by
                // its I18NStringKey.
                projectDatabaseConversionResultValues.Add("1.71.49",
                                                          BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PegasusCleanup));

                DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(
                    ConversionMessageType.PegasusCleanup,
                    projectDatabaseConversionResultValues);

            }
            
            // Ends the first step whatever isRequired was, so progress always reaches two reports.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Runs even when nothing was deleted; PegasusLink.sql always runs before Link.sql.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_49 + "PegasusLink.sql"
                                                       );

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_49 + "Link.sql"
                                                       );


            // One report covers both link scripts; if either throws, this second step is never
            // reported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        /// <summary>
        /// Reads BelridorLogging&lt;LogT&gt;.Log on every access; no logger is held in a field.
        /// </summary>
        private class LogT { }
        private static ILogger<LogT> Log
        {
            get
            {
                return BelridorLogging<LogT>.Log;
            }
        }
    }
}
