/*
 * Upgrades a project database from 1.85.06 to 1.85.07 by running three bundled SQL scripts in a
 * fixed order, reporting one completed step after each. The three reports together match
 * projectStepCount of 3.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_07
    {
        #region Private Readonly Fields

        internal const String projectResourcePathPrefix_ConvertTo1_85_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_07.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds new steps...
        // A total of 3 new steps, to total N+3
        internal const Int32 projectStepCount = 3;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_06To1_85_07(IDBConversionInformation sqlConversionInformation)
        {
            #region Add ConfigurableLoadSettings To Dimming LoadTypes
            {
                // Runs first, before Fixture.sql; if it throws, neither later script runs and no
                // step is reported.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_07 + "ConfigurableFixtureProperties.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
            #endregion
            #region Synchronization
            {
                // Second script; it sees whatever ConfigurableFixtureProperties.sql left in the
                // database.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_07 + "Fixture.sql");
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
            #endregion
            #region DeleteObjectByObject
            {
                // Last script, run only when the first two have returned.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_07 + "DeleteObjectByObject.sql");
                // Third and final progress call, bringing this upgrade's count to 3.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
            #endregion
        }
        #endregion
    }
}
