/*
 * Moves a project database from 1.71.44 to 1.71.45 by running three bundled scripts strictly in
 * the listed order. A finished step is reported to the version manager after each script, so
 * progress advances three times.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_45
    {
        /// <summary>
        /// Each script name is appended to this dot-terminated prefix to form its embedded-resource
        /// name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_45 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_45.ProjectUpdateScripts.";

        /// <summary>
        /// Three, one per completion call below; adding or removing a script with its own report
        /// means changing this count too.
        /// </summary>
        internal const int projectStepCount = 3;

        internal static void PerformProjectConversion1_71_44To1_71_45(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_45 + "NaturalShow.sql"
                                                       );

            // Reported before the next script starts, so if a later script throws, the steps
            // already finished stay counted and the rest are never reported.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_45 + "NaturalShowStep.sql"
                                                       );

            // Second report; the last script has not run yet at this point.
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                                        projectResourcePathPrefix_ConvertTo1_71_45 + "NaturalShowCurveGuide.sql"
                                                       );

            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
