/*
 * Converts a project database from 1.85.08 to 1.85.09: a single bundled SQL script runs, then the
 * version manager is told one step is done.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_09
    {
        #region Private Readonly Fields

        /// <summary>
        /// Trailing dot separates this prefix from the script file name appended below.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_09 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_09.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_08To1_85_09(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_09 + "Synchronization.sql");
                // Kept after the script and kept to one call so progress matches projectStepCount.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
