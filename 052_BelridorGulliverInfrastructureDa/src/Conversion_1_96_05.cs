/*
 * Upgrades a project database from 1.96.04 to 1.96.05 by running the embedded Synchronization.sql
 * resource from this version's script folder. It then reports a single completed step.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_96_05
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_96_05 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_96_05.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// Every edition runs this script. The progress step is reported only after the script
        /// returns, so a failing script leaves the step unreported.
        /// </summary>
        internal static void PerformProjectConversion1_96_04To1_96_05(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_96_05 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
