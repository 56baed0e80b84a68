/*
 * Upgrades a project database from 1.84.02 to 1.84.03 by running one bundled SQL script and then
 * reporting one completed conversion step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_84_03
    {
        #region Private Readonly Fields

        /// <summary>
        /// Ends with a dot so that appending a script file name such as Synchronization.sql yields
        /// the full resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_84_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_84_03.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_84_02To1_84_03(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_84_03 + "Synchronization.sql");
                // Runs only after the script returns; the single call matches projectStepCount of
                // 1.
                DatabaseVersionManager.OnConversionStepCompletedInternal();                
            }
        }
        #endregion
    }
}
