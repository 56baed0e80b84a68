/*
 * Upgrades a project database from 1.85.00 to 1.85.01: a single bundled SQL script is executed,
 * then one conversion step is reported complete.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_01
    {
        #region Private Readonly Fields

        internal const String projectResourcePathPrefix_ConvertTo1_85_01 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_01.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Performs no checks of its own; every call runs the script and then reports progress.
        /// </summary>
        internal static void PerformProjectConversion1_85_00To1_85_01(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_01 + "Synchronization.sql");
            // Single progress call, in step with projectStepCount; skipped if the script throws.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
