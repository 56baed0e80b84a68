/*
 * Converts a project database from 1.84.04 to 1.84.05 by executing one bundled SQL script, then
 * telling the version manager that its only step has finished.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_84_05
    {
        #region Private Readonly Fields

        /// <summary>
        /// Concatenated with Synchronization.sql below; the final dot separates the namespace-style
        /// prefix from the file name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_84_05 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_05.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_84_04To1_84_05(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_05 + "Synchronization.sql");
                // Must stay after the script call and stay single, matching projectStepCount.
                DatabaseVersionManager.OnConversionStepCompletedInternal();                
            }
        }
        #endregion
    }
}
