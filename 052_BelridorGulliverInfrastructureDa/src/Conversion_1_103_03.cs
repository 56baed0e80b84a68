/*
 * Applies two embedded scripts, ShadeGroup.sql and then ShadeSwitchLeg.sql, for every product
 * type, with a step-completion report after each, so progress advances twice.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_103_03
    {
        #region constants

        internal const string projectResourcePathPrefix_ConvertTo1_103_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_103_03.ProjectUpdateScripts.";

        /// <summary>
        /// Two, matching the two script-and-report pairs in the method below.
        /// </summary>
        internal const int projectStepCount = 2;

        #endregion constants

        internal static void PerformProjectConversion1_103_02To1_103_03(IDBConversionInformation sqlConversionInformation)
        {
            // ShadeGroup.sql runs before ShadeSwitchLeg.sql, so the second script sees the first
            // one's changes. A throw in the first stops the method before the second script and
            // its report.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_103_03.projectResourcePathPrefix_ConvertTo1_103_03 + "ShadeGroup.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, Conversion_1_103_03.projectResourcePathPrefix_ConvertTo1_103_03 + "ShadeSwitchLeg.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
