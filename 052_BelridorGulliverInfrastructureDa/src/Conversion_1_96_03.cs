/*
 * Upgrades a project database from 1.96.02 to 1.96.03 by executing this version's embedded
 * Synchronization.sql script. It then notifies DatabaseVersionManager that one step has completed.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_96_03
    {
        #region Constants 

        internal const string projectResourcePathPrefix_ConvertTo1_96_03 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_96_03.ProjectUpdateScripts.";
        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        /// <summary>
        /// The method has no edition check, so it always runs the script and then reports exactly
        /// one step.
        /// </summary>
        internal static void PerformProjectConversion1_96_02To1_96_03(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_96_03 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
