/*
 * Upgrades a project database from 1.95.03 to 1.95.04 by executing one embedded script,
 * Synchronization.sql, through ConversionUtilities. It then signals a single completed step.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_95_04
    {
        #region Constants 

        /// <summary>
        /// The script's resource name is this prefix plus "Synchronization.sql". The prefix names
        /// this version's ProjectUpdateScripts folder, so each conversion loads its own copy of the
        /// script.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_95_04 = @"Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_95_04.ProjectUpdateScripts.";

        internal const int projectStepCount = 1;

        #endregion

        #region Conversion Method

        internal static void PerformProjectConversion1_95_03To1_95_04(Belridor.Gulliver.Infrastructure.DatabaseFramework.IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_95_04 + "Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
