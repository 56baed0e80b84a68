/*
 * Moves a project database from 1.71.21 to 1.71.22. It runs PegasusLink.sql and then Link.sql, and
 * reports them as a single step after both return.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_71_22
    {
        #region Resource paths and step info

        /// <summary>
        /// The trailing dot separates the folder from the appended script name, as in
        /// "...UpgradeTo_1_71_22.ProjectUpdateScripts.Link.sql".
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_71_22 =
            "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_71_22.ProjectUpdateScripts.";

        /// <summary>
        /// Two scripts, one step: this matches the one report call below.
        /// </summary>
        internal const int projectStepCount = 1;
        #endregion
        #region Upgrade and implementation methods

        /// <summary>
        /// PegasusLink.sql always runs before Link.sql, and an exception from either stops the step
        /// being reported.
        /// </summary>
        internal static void PerformProjectConversion1_71_21To1_71_22(IDBConversionInformation sqlConversionInformation)
        {
            // PegasusLink.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_22.projectResourcePathPrefix_ConvertTo1_71_22 + "PegasusLink.sql");

            // Link.sql
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                Conversion_1_71_22.projectResourcePathPrefix_ConvertTo1_71_22 + "Link.sql");

            // Increment the conversion step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
