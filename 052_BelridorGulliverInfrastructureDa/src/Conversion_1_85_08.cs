/*
 * Moves a project database from 1.85.07 to 1.85.08 by executing one bundled SQL script, then
 * reporting one completed step for progress.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_08
    {
        #region Private Readonly Fields

        /// <summary>
        /// The dotted prefix plus Synchronization.sql is the full resource name given to
        /// ExecuteResourceAsScript.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_08 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_08.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        internal static void PerformProjectConversion1_85_07To1_85_08(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_08 + "Synchronization.sql");
                // Single call after the script, matching projectStepCount of 1; skipped if the
                // script throws.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
