/*
 * Steps a project database from 1.85.10 to 1.85.11 by running one bundled SQL script, then marking
 * the single declared conversion step as completed.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    static class Conversion_1_85_11
    {
        #region Private Readonly Fields

        /// <summary>
        /// Joined with Synchronization.sql; the final dot keeps the two parts apart.
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_85_11 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_85_11.ProjectUpdateScripts.";

        #endregion

        #region Private Fields

        // ProjectProgressInfo adds a new step...
        // A total of 1 new step, to total N+1
        internal const Int32 projectStepCount = 1;

        #endregion

        #region Internal Methods

        /// <summary>
        /// Unconditional: no product or version test precedes the script.
        /// </summary>
        internal static void PerformProjectConversion1_85_10To1_85_11(IDBConversionInformation sqlConversionInformation)
        {
            {
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_85_11 + "Synchronization.sql");
                // One call for projectStepCount of 1, made only after the script returns.
                DatabaseVersionManager.OnConversionStepCompletedInternal();
            }
        }
        #endregion
    }
}
