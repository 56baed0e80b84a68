/*
 * Upgrades a project database from 1.85.09 to 1.85.10 with one bundled SQL script followed by a
 * single progress report.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_10
    {
        #region Private Readonly Fields

        /// <summary>
        /// Prefix for every script resource of this upgrade; the method adds Synchronization.sql to
        /// it.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_10 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_10.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Checks neither version nor product; each call runs the script and reports one step.
        /// </summary>
        internal static void PerformProjectConversion1_85_09To1_85_10(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_10 + "Synchronization.sql");
                // Not reached if the script throws.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
