/*
 * Converts a project database from 1.86.04 to 1.86.05 with one bundled SQL script and then reports
 * its single conversion step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_86_05
    {
        #region Private Readonly Fields

        /// <summary>
        /// The dot at the end separates this prefix from the appended script file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_86_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_05.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Runs unconditionally on every call.
        /// </summary>
        internal static void PerformProjectConversion1_86_04To1_86_05(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_05 + "Synchronization.sql");
                // Skipped if the script throws; otherwise called exactly once, matching
                // projectStepCount.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
