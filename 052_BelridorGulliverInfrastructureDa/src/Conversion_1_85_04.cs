/*
 * Converts a project database from 1.85.03 to 1.85.04 with one bundled SQL script, reporting a
 * single step once that script has run.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_04
    {
        #region Private Readonly Fields

        /// <summary>
        /// Resource names for this upgrade all start with this prefix; the method appends
        /// Synchronization.sql.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_04.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_03To1_85_04(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_04 + "Synchronization.sql");
                // Matches projectStepCount of 1; an exception from the script skips this call.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
