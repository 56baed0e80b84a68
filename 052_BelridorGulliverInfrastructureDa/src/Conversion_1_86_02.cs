/*
 * Moves a project database from 1.86.01 to 1.86.02 by running one bundled SQL script and then
 * reporting one completed conversion step.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_86_02
    {
        #region Internal Fields
        /// <summary>
        /// Dotted prefix to which Synchronization.sql is appended to name the script resource.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_86_02 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_86_02.ProjectUpdateScripts.";
        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_86_01To1_86_02(IDBConversionInformation sqlConversionInformation)
        {
            #region Synchronization
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_86_02 + "Synchronization.sql");
                // Reported once, after the script returns, to match projectStepCount of 1; an
                // exception from the script means no report.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
            #endregion
        }
        #endregion
    }
}
