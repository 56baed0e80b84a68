/*
 * Advances a project database from 1.86.05 to 1.86.06: a single bundled SQL script runs, after
 * which one step is reported to conversion progress.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_86_06
    {
        #region Private Readonly Fields

        /// <summary>
        /// Resource name is this prefix followed by Synchronization.sql, as appended in the method.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_86_06 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_06.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_86_05To1_86_06(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_06 + "Synchronization.sql");
                // Last action of the upgrade, called once after the script to match
                // projectStepCount of 1.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
