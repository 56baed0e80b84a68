/*
 * Upgrades a project database from 1.98.01 to 1.98.02 by running three embedded SQL scripts in a
 * fixed order, each followed by a progress report, but only when the current project's database
 * version passes the support check.
 */
using System.Data.Common;

using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal class Conversion_1_98_02
    {
        internal const string projectResourcePathPrefix_ConvertTo1_98_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_98_02.ProjectUpdateScripts.";

        internal const int projectStepCount =  ( 3 );

        #region PerformProjectConversion

        internal static void PerformProjectConversion1_98_01To1_98_02(IDBConversionInformation sqlConversionInformation)
        {
            // When the check fails, no script runs and no step is reported, so the method returns
            // without touching the database.
            if (DatabaseVersionManager.CurrentProjectVersion.DBVersion.IsDBVersionSupportedForMyRoom())
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_98_02 + "ConvertMyRoomPanels.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();

                // Synchronization runs after the panel conversion and before the sensor drop.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_98_02 + "Synchronization.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();

                // Last script; the step report after it closes the conversion.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_98_02 + "DropHumiditySensor.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
