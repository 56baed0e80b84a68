/*
 * Moves a project database from 1.71.25 to 1.71.26. It runs this version's PegasusLink.sql and
 * Link.sql in that order, then reports one step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_26
    {
        #region Resource paths and step info

        /// <summary>
        /// These names match the 1.71.22 scripts but resolve under the 1_71_26 folder, for example
        /// "...UpgradeTo_1_71_26.ProjectUpdateScripts.PegasusLink.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_26 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_26.ProjectUpdateScripts.";

        /// <summary>
        /// Both scripts share the one report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// If Link.sql throws, PegasusLink.sql has already run and the step is not reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_25To1_71_26(IDBConversionInformation sqlConversionInformation)
        {
            // PegasusLink.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_26.projectResourcePathPrefix_ConvertTo1_71_26 + "PegasusLink.sql");

            // Link.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_26.projectResourcePathPrefix_ConvertTo1_71_26 + "Link.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
