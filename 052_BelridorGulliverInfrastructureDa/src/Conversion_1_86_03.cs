/*
 * Upgrades a project database from 1.86.02 to 1.86.03: one bundled SQL script is executed, then a
 * single step is reported complete.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_86_03
    {
        #region Private Readonly Fields

        /// <summary>
        /// Trailing dot lets the appended file name complete the resource name.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_86_03 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_03.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_86_02To1_86_03(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_03 + "Synchronization.sql");
                // One progress call for one declared step, placed after the script so only
                // finished work counts.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
