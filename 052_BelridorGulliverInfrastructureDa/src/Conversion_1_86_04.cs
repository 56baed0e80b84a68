/*
 * Carries a project database from 1.86.03 to 1.86.04 by executing a single bundled SQL script,
 * followed by one progress report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_86_04
    {
        #region Private Readonly Fields

        /// <summary>
        /// Combined with Synchronization.sql in the method to name the script to run.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_86_04 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_04.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// No product or version test; every call runs the script.
        /// </summary>
        internal static void PerformProjectConversion1_86_03To1_86_04(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_04 + "Synchronization.sql");
                // Once only, matching projectStepCount of 1.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
