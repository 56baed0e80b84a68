/*
 * Upgrades a project database from 1.84.06 to 1.84.07 by executing a single bundled SQL script and
 * then reporting the one step it adds to conversion progress.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_84_07
    {
        #region Private Readonly Fields

        /// <summary>
        /// Trailing dot joins cleanly with the script file name appended in the method.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_84_07 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_07.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_84_06To1_84_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_07 + "Synchronization.sql");
            // Progress advances after, not before, the script runs, one call for the one step.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
        #endregion
    }
}
