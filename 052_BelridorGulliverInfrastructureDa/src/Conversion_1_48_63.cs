/*
 * Upgrades a project database from 1.48.62 to 1.48.63 with one script whose boolean result decides
 * the outcome: true aborts the upgrade with a localized exception, while false lets the step be
 * reported as completed.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_48_63
    {
        internal const string projectResourcePathPrefix_ConvertTo1_48_63 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_48_63.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        internal static void PerformProjectConversion1_48_62To1_48_63(IDBConversionInformation sqlConversionInformation)
        {
            // Unlike the plain runner, this call returns a flag; true means the script reported
            // parse errors in the data.
            bool hasParseErrors = ConversionUtilities.ExecuteResourceAsScriptWithReturn(sqlConversionInformation,
                projectResourcePathPrefix_ConvertTo1_48_63 + "Synchronization.sql");
            if (hasParseErrors)
            {
                // Throws before the completion report, so a failed check never counts as progress;
                // the message text is looked up by key in the localized exception strings.
                throw new DatabaseConversion1_48_63Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.EXC_DATABASE_SYNC_1_48_63_INFOCLASS_ENUM));
            }
            // Reached only when the script returned false.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
